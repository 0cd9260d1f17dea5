/*
 * Exposes an Exoid-format VCAX recording through the RecordingContentsBase contract. The VCAX file
 * doubles as the sample reader, and the trace settings come from its original Exoid header. The
 * base class holds both files and disposes them.
 */
using ValmemexCommon.Lannerel.Vcax.VcaxHeaderFormat;
using System.IO.Abstractions;

namespace ValmemexCommon.Lannerel.Vcax.Exoid
{
    public class ExoidRecordingContents : RecordingContentsBase
    {
        private IExoidVcaxFile _vcaxFile;

        public ExoidRecordingContents(IExoidVcaxFile vcaxFile, RecordingDetails.IGen2RecordingDetailsXmlV1File recordingDetailsFile)
            : base(recordingDetailsFile, vcaxFile)
        {
            _vcaxFile = vcaxFile;
        }

        /// <summary>
        /// Returns the same file object on every call after moving its cursor to 0, so all callers
        /// share one cursor and any reader handed out earlier is rewound too.
        /// </summary>
        public override IVcaxSampleReader GetTraceSamples()
        {
            _vcaxFile.MoveCursor(0);
            return _vcaxFile;
        }

        public override TraceInfo GetTraceInfo()
        {
            // .Value throws if ClampVoltage or SampleRate is null; SampleRate is scaled by 1000,
            // e.g. 250 gives 250000 Hz.
            var header = _vcaxFile.GetOriginalExoidHeader();
            return new TraceInfo {
                RecordingBias = header.VcaSettings.ClampVoltage.Value,
                RecordingPressure = header.ApsSettings.AppliedPressure,
                RecordingStretch = header.DeltaSettings.AppliedStretch,
                SampleFrequency_Hz = (uint)(header.VcaSettings.SampleRate.Value * 1000)
            };
        }
    }
}

/*
 * Exposes a Gen2 VCAX recording through RecordingContentsBase. The file doubles as the sample
 * reader, and trace settings come from the Gen2-specific header section rather than from the Exoid
 * VcaSettings.
 */
using ValmemexCommon.Lannerel.Vcax.Gen2VcaxHeaderFormat;


namespace ValmemexCommon.Lannerel.Vcax.Gen2
{
    public class Gen2RecordingContents : RecordingContentsBase
    {
        private IGen2VcaxV1File _vcaxFile;

        public Gen2RecordingContents(IGen2VcaxV1File vcaxFile, RecordingDetails.IGen2RecordingDetailsXmlV1File recordingDetailsFile)
            : base(recordingDetailsFile, vcaxFile)
        {
            _vcaxFile = vcaxFile;
        }

        public override IVcaxSampleReader GetTraceSamples()
        {
            // Rewinds the shared file to cursor 0; every call returns the same object.
            _vcaxFile.MoveCursor(0);
            return _vcaxFile;
        }

        public override TraceInfo GetTraceInfo()
        {
            var header = _vcaxFile.GetGen2V1Header();
            // The casts truncate: 120.9 mV gives a bias of 120, and a SampleRate_kHz of 250 gives
            // 250000 Hz.
            return new TraceInfo
            {
                RecordingBias = (int)header.Gen2SpecificSettings.SetVoltage_mV,
                RecordingPressure = (int)header.Gen2SpecificSettings.ApsPressure_Pa,
                RecordingStretch = header.DeltaSettings.AppliedStretch,
                SampleFrequency_Hz = header.Gen2SpecificSettings.SampleRate_kHz * 1000
            };
        }
    }
}

/*
 * Settable property bags that describe a recording: RecordingInfo holds device, sample and
 * calibration metadata, and TraceInfo holds acquisition settings; neither checks its values.
 */
using System;

namespace ValmemexCommon.Lannerel.Vcax
{
    public class RecordingInfo
    {
        /// <summary>
        /// This nested enum is a different type from the global RecordingType and from
        /// SaveRecordType, and its members come in a different order.
        /// </summary>
        public enum RecordingType
        {
            Data,
            Calibration
        }

        public string DeviceType { get; set; }
        public string DeviceId { get; set; }
        public string ElectrolyteName { get; set; }
        public string InvestigationId { get; set; }
        public string SampleName { get; set; }
        public RecordingType Type { get; set; }
        public double CalibrationParticleDiameter_nm { get; set; }
        public double CalibrationRawConcentration_pPerMl { get; set; }
        public double DilutionFactor { get; set; }
        public string NanoporeId { get; set; }
        /// <summary>
        /// The timestamp is nullable, so a recording may carry none.
        /// </summary>
        public DateTime? RecordingTimestamp { get; set; }
    }

    public class TraceInfo
    {
        public int RecordingBias { get; set; }
        public int RecordingPressure { get; set; }
        public float RecordingStretch { get; set; }
        public uint SampleFrequency_Hz { get; set; }
    }
}

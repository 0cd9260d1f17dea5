/*
 * Protobuf-net contract for blockade analysis settings. It holds the window size, which blockade
 * kinds to detect and extract, and duration and magnitude limits for conductive and resistive
 * blockades. It also holds the model type, the RMS threshold, and flags for size as volume, dI/I,
 * trace inclusion, raw-data handling and velocity output.
 */
using ProtoBuf;

namespace ValmemexCommon.Lannerel.Igfx2Format
{
    [ProtoContract]
    public class SettingsModel
    {
        [ProtoMember(10)]
        public int AnalysisWindowSize;

        [ProtoMember(20)]
        public bool DetectConductiveBlockades;

        [ProtoMember(30)]
        public bool DetectResistiveBlockades;

        [ProtoMember(40)]
        public bool ExtractBlockades;

        [ProtoMember(50)]
        public double MaximumConductiveDuration;

        [ProtoMember(60)]
        public double MaximumConductiveMagnitude;

        [ProtoMember(70)]
        public double MaximumResistiveDuration;

        [ProtoMember(80)]
        public double MaximumResistiveMagnitude;

        [ProtoMember(90)]
        public double MinimumConductiveDuration;

        [ProtoMember(100)]
        public double MinimumConductiveMagnitude;

        [ProtoMember(110)]
        public double MinimumResistiveDuration;

        [ProtoMember(120)]
        public double MinimumResistiveMagnitude;

        [ProtoMember(130)]
        public ModelType ModelType;

        [ProtoMember(140)]
        public bool ReportSizeAsVolume;

        [ProtoMember(150)]
        public int RmsThreshold;

        [ProtoMember(160)]
        public bool UseDIoverI;

        [ProtoMember(170)]
        public bool IncludeTrace;

        /// <summary>
        /// Tags 180 to 200 read back as false when absent, and false is also not written, so stored
        /// data cannot tell an unset flag from a false one.
        /// </summary>
        [ProtoMember(180, IsRequired = false)]
        public bool RemoveRawDataAfterProcessing;

        [ProtoMember(190, IsRequired = false)]
        public bool OutputVelocityData;

        [ProtoMember(200, IsRequired = false)]
        public bool RecordRawData;
    }
}

/*
 * Protobuf contract for a labelled fraction of an AnalysisGroup's blockades, chosen by its
 * BlockadeFilter. It also holds statistics, a fraction type, a Guid and the calibration mode,
 * dilution and concentration.
 */
using ProtoBuf;

namespace ValmemexCommon.Lannerel.Igfx2Format
{
    [ProtoContract]
    public class BlockadeFraction
    {
        /// <summary>
        /// Label and Stats are fields while the rest are properties; protobuf-net handles both
        /// kinds alike.
        /// </summary>
        [ProtoMember(10)]
        public string Label;

        [ProtoMember(5)]
        public BlockadeFilter FractionFilter { get; set; }

        [ProtoMember(15)]
        public BlockadeStats Stats;

        [ProtoMember(20)]
        public BlockadeFractionType FractionType { get; set; }

        [ProtoMember(30)]
        public System.Guid ID { get; set; }

        [ProtoMember(40)]
        public double CalibrationMode { get; set; }

        [ProtoMember(50)]
        public double CalibrationDilution { get; set; }

        [ProtoMember(60)]
        public double CalibrationConcentration { get; set; }
    }
}

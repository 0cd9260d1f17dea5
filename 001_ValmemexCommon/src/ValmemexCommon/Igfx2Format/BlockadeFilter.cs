/*
 * Protobuf contract for a blockade filter: one LimitTest per measured quantity, plus flags for
 * calibrated values, for using volume as size, and an Inverted flag. BlockadeFraction carries one
 * as FractionFilter.
 */
using ProtoBuf;

namespace ValmemexCommon.Lannerel.Igfx2Format
{
    /// <summary>
    /// Tags 1–8, 10, 20 and 21 are in use.
    /// </summary>
    [ProtoContract]
    public class BlockadeFilter
    {
        [ProtoMember(5)]
        public bool BfCalibratedValues { get; set; }

        [ProtoMember(2)]
        public LimitTest BfDuration { get; set; }

        [ProtoMember(4)]
        public LimitTest BfFwhm { get; set; }

        [ProtoMember(1)]
        public LimitTest BfSize { get; set; }

        [ProtoMember(3)]
        public LimitTest BfTime { get; set; }

        [ProtoMember(7)]
        public LimitTest BfZetapotential { get; set; }

        [ProtoMember(8)]
        public LimitTest BfZetapotentialR2 { get; set; }

        [ProtoMember(6)]
        public bool BfUsesVolumeForSize { get; set; }

        [ProtoMember(10)]
        public LimitTest BfMagnitude { get; set; }

        [ProtoMember(20)]
        public LimitTest BfVolume { get; set; }

        [ProtoMember(21)]
        public bool Inverted { get; set; }
    }
}

/*
 * Protobuf-net contract for a pore type and the minimum and maximum of its resolution range.
 */
using ProtoBuf;

namespace ValmemexCommon.Lannerel.Igfx2Format
{
    [ProtoContract]
    public class PoreSettings
    {
        [ProtoMember(5)]
        public PoreTypes PoreType { get; set; }

        [ProtoMember(15)]
        public int ResolutionRangeMin { get; set; }

        [ProtoMember(25)]
        public int ResolutionRangeMax { get; set; }
    }
}

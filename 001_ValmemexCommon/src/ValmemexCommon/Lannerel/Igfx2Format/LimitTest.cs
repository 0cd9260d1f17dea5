/*
 * Protobuf-net contract for one limit check: a comparison type and equal, greater-than and
 * less-than values.
 */
using ProtoBuf;

namespace ValmemexCommon.Lannerel.Igfx2Format
{
    [ProtoContract]
    public class LimitTest
    {
        [ProtoMember(4)]
        public double LtEqual;

        [ProtoMember(2)]
        public double LtGreaterThan;

        [ProtoMember(3)]
        public double LtLessThan;

        [ProtoMember(1)]
        public ComparisonType LtType;
    }
}

/*
 * Protobuf-net contract for one X, Y pair of doubles.
 */
using ProtoBuf;

namespace ValmemexCommon.Lannerel.Igfx2Format
{
    [ProtoContract]
    public class DataPair
    {
        [ProtoMember(10)] public double X;
        [ProtoMember(20)] public double Y;
    }
}

/*
 * Protobuf contract for one current range's signal and background gain and offset; the range
 * property is internal but still carries tag 5.
 */
using ProtoBuf;

namespace ValmemexCommon.Lannerel.Vcax.VcaxHeaderFormat
{
    [ProtoContract]
    public class VcaCurrentRangeConfig
    {
        [ProtoMember(5)]
        internal ConfigCurrentRange CurrentRange { get; set; }

        [ProtoMember(10)]
        public float SignalGain { get; set; }

        [ProtoMember(15)]
        public float SignalOffset { get; set; }

        [ProtoMember(20)]
        public float BackgroundGain { get; set; }

        [ProtoMember(25)]
        public float BackgroundOffset { get; set; }

        public enum ConfigCurrentRange
        {
            NA1, NA10, NA100, NA1000
        }
    }
}

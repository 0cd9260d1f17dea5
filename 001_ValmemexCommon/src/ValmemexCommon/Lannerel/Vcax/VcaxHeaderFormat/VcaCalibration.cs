/*
 * Protobuf contract with one VcaCurrentRangeConfig per current range, tagged 10 to 25, plus a
 * get-only device name under tag 5.
 */
using ProtoBuf;

namespace ValmemexCommon.Lannerel.Vcax.VcaxHeaderFormat
{
    [ProtoContract]
    public class VcaCalibration
    {
        [ProtoMember(5)]
        public string DeviceName { get; }

        [ProtoMember(10)]
        public VcaCurrentRangeConfig Na1Config { get; set; }
        [ProtoMember(15)]
        public VcaCurrentRangeConfig Na10Config { get; set; }
        [ProtoMember(20)]
        public VcaCurrentRangeConfig Na100Config { get; set; }
        [ProtoMember(25)]
        public VcaCurrentRangeConfig Na1000Config { get; set; }
    }
}

/*
 * Non-nullable counterpart of VcaSettings with the same field tags, stored in ExoidSettings under
 * tag 31, so unset fields read as zero. CreateHeader leaves it null.
 */
using ProtoBuf;
using System;

namespace ValmemexCommon.Lannerel.Vcax.VcaxHeaderFormat
{
    [ProtoContract]
    public class VcaSettingsV1 
    {
        [ProtoMember(5)]
        public Int32 BackgroundCurrRange { get; set; }
        [ProtoMember(10)]
        public Int32 BackgroundCurrValue { get; set; }
        [ProtoMember(15)]
        public Int32 BackgroundSampleRate { get; set; }
        [ProtoMember(20)]
        public Int32 ClampVoltage { get; set; }
        [ProtoMember(25)]
        public Int32 InputFilter { get; set; }
        [ProtoMember(30)]
        public Int32 SampleRate { get; set; }
        [ProtoMember(35)]
        public Int32 SignalCurrRange { get; set; }
    }
}

/*
 * Protobuf contract holding the applied stretch, which both recording contents classes report as
 * RecordingStretch.
 */
using ProtoBuf;

namespace ValmemexCommon.Lannerel.Vcax.VcaxHeaderFormat
{
    [ProtoContract]
    public class DeltaSettings
    {
        public DeltaSettings() : base() { }

        [ProtoMember(5)]
        public float AppliedStretch { get; set; }
    }
}

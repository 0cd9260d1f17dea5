/*
 * Protobuf contract holding the applied pressure; CreateHeader fills it from ApsPressure_Pa,
 * truncated.
 */
using ProtoBuf;
using System;

namespace ValmemexCommon.Lannerel.Vcax.VcaxHeaderFormat
{
    [ProtoContract]
    public class ApsSettings
    {
        public ApsSettings() : base() { }

        [ProtoMember(5)]
        public Int32 AppliedPressure { get; set; }
    }
}

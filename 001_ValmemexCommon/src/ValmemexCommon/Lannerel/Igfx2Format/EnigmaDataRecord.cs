/*
 * Protobuf-net contract for one trace point: time, index, signal, bias, fitted and residual
 * values, RMS, a data-block start flag, and pressure and comparison RMS, which read back as 0 when
 * absent.
 */
using ProtoBuf;

namespace ValmemexCommon.Lannerel.Igfx2Format
{
    [ProtoContract]
    public class EnigmaDataRecord
    {
        [ProtoMember(2)]
        public double EdrBias;

        [ProtoMember(3)]
        public double EdrDeltaX;

        [ProtoMember(4)]
        public double EdrFitted;

        [ProtoMember(9)]
        public int EdrIndex;

        [ProtoMember(5)]
        public double EdrResidual;

        [ProtoMember(6)]
        public double EdrRMS;

        [ProtoMember(7)]
        public double EdrSignal;

        [ProtoMember(1)]
        public bool EdrStartOfDataBlock;

        [ProtoMember(8)]
        public double EdrTime;

        [ProtoMember(10, IsRequired = false)]
        public double EdrPressure;

        [ProtoMember(20, IsRequired = false)]
        public double EdrComparisonRMS;
    }
}

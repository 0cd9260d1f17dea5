/*
 * Protobuf-net contract for one recording's identity, name, bias, pressure, rate, stretch, maximum
 * particle count, minimum and maximum run times, and completed flag.
 */
using System;
using ProtoBuf;

namespace ValmemexCommon.Lannerel.Igfx2Format
{
    [ProtoContract]
    public class Recording
    {
        [ProtoMember(5)]
        public double Bias;

        [ProtoMember(10)]
        public bool Completed;

        [ProtoMember(15)]
        public Guid ID;

        [ProtoMember(20)]
        public int MaxParticleCount;

        [ProtoMember(24)]
        public double MinRunTime;

        [ProtoMember(25)]
        public double MaxRunTime;

        [ProtoMember(30)]
        public string Name;

        [ProtoMember(35)]
        public double Pressure;

        [ProtoMember(40)]
        public double Rate;

        [ProtoMember(45)]
        public double Stretch;
    }
}

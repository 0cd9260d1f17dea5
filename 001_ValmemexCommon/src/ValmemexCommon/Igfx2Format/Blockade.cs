/*
 * Protobuf contract for one detected blockade: its start time, duration and widths, size, volume,
 * magnitude, baseline and bias, signal RMS, applied pressure, zeta potential fit, an inclusion
 * flag and the data records behind it.
 */
using System.Collections.Generic;
using ProtoBuf;


namespace ValmemexCommon.Lannerel.Igfx2Format
{
    /// <summary>
    /// Declaration order does not follow tag order. Tags 1 through 20, plus 30, 31, 40 and 50, are
    /// taken, so a new member needs a number outside these.
    /// </summary>
    [ProtoContract]
    public class Blockade
    {
        [ProtoMember(5)]
        public double BlockadeBaseline;

        [ProtoMember(6)]
        public double BlockadeBias;

        [ProtoMember(14)]
        public List<EnigmaDataRecord> BlockadeData;

        [ProtoMember(7)]
        public double BlockadeDeltaX;

        [ProtoMember(15)]
        public bool BlockadeDIoverI;

        [ProtoMember(9)]
        public double BlockadeDuration;

        [ProtoMember(4)]
        public int BlockadeForcedResets;

        [ProtoMember(8)]
        public double BlockadeFwhmDuration;

        [ProtoMember(17)]
        public double BlockadeFwhmStartTime;

        [ProtoMember(19)]
        public double BlockadeFwqmDuration;

        [ProtoMember(18)]
        public double BlockadeFwqmStartTime;

        [ProtoMember(1)]
        public bool BlockadeIncludeInAnalysis;

        [ProtoMember(16)]
        public int BlockadeIndex;

        [ProtoMember(3)]
        public bool BlockadeIsResistive;

        [ProtoMember(10)]
        public double BlockadeMagnitude;

        [ProtoMember(12)]
        public double BlockadeSignalRms;

        [ProtoMember(2)]
        public double BlockadeSize;

        [ProtoMember(50)]
        public double BlockadeVolume;

        [ProtoMember(13)]
        public double BlockadeStartTime;

        [ProtoMember(11)]
        public double BlockadeTimeOfMaximum;

        [ProtoMember(20)]
        public double BlockadeAppliedPressure;

        /// <summary>
        /// IsRequired = false here and below is the attribute's default, so these members serialize
        /// like the rest.
        /// </summary>
        [ProtoMember(30, IsRequired = false)]
        public double BlockadeZetaPotential;

        [ProtoMember(31, IsRequired = false)]
        public double BlockadeZetaPotentialR2;

        [ProtoMember(40, IsRequired = false)]
        public List<DataPair> Durations;
    }
}

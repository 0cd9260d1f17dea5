/*
 * Protobuf-net contract for summary statistics of a set of blockades. It holds counts, and mean,
 * median, mode, variance, extremes and histogram binning for size, duration and FWHM duration. It
 * also keeps minima and maxima of the trace, fit, residual and RMS values, plus later-numbered
 * concentration, zeta potential and spread figures. The ProtoMember numbers, not names or order,
 * define the stored layout, so a number must not be reused or changed once data exists. Public
 * fields and auto-properties are serialized alike.
 */
using ProtoBuf;

namespace ValmemexCommon.Lannerel.Igfx2Format
{
    [ProtoContract]
    public class BlockadeStats
    {
        /// <summary>
        /// Doubles are written as fixed 8-byte values, and ints and bools as varints. Members left
        /// at 0 or false are not written at all, so a record's size depends on how many members are
        /// non-zero.
        /// </summary>
        [ProtoMember(1)] public bool BsUsesCalibratedValues { get; set; }
        [ProtoMember(2)] public double BsBlockadeFrequency { get; set; }
        [ProtoMember(3)] public double BsAverageTraceValue { get; set; }
        [ProtoMember(4)] public double BsParticleConcentration { get; set; }
        [ProtoMember(5)] public double BsMaxBias { get; set; }
        [ProtoMember(6)] public double BsMinBias { get; set; }
        [ProtoMember(7)] public double BsMaxDeltaX { get; set; }
        [ProtoMember(8)] public double BsMinDeltaX { get; set; }
        [ProtoMember(9)] public double BsMaxResidualValue { get; set; }
        /// <summary>
        /// BsD10 and BsD90 are plain fields; protobuf-net serializes fields and properties by tag
        /// alike, so turning one into a property keeps the stored data readable.
        /// </summary>
        [ProtoMember(10)] public double BsD10;
        [ProtoMember(11)] public double BsD90;
        [ProtoMember(12)] public double BsMaxFittedValue { get; set; }
        [ProtoMember(13)] public double BsMaxTraceValue { get; set; }
        [ProtoMember(14)] public double BsMaxRMSValue { get; set; }
        [ProtoMember(15)] public double BsMinResidualValue { get; set; }
        [ProtoMember(16)] public double BsMinFittedValue { get; set; }
        [ProtoMember(17)] public double BsMinTraceValue { get; set; }
        [ProtoMember(18)] public double BsMinRMSValue { get; set; }
        [ProtoMember(19)] public double BsStartTime { get; set; }
        [ProtoMember(20)] public double BsEndTime { get; set; }
        /// <summary>
        /// Count members are int32 varints without zigzag encoding, so a negative count takes ten
        /// bytes on the wire.
        /// </summary>
        [ProtoMember(21)] public int BsBlockadeCount { get; set; }
        [ProtoMember(22)] public double BsBlockadeSizeMean;
        [ProtoMember(23)] public double BsBlockadeSizeMedian;
        [ProtoMember(24)] public double BsBlockadeSizeMode;
        [ProtoMember(25)] public int BsBlockadeSizeModeCount { get; set; }
        [ProtoMember(26)] public double BsBlockadeSizeVariance;
        [ProtoMember(27)] public double BsBlockadeSizeMinimum;
        [ProtoMember(28)] public double BsBlockadeSizeMaximum;
        [ProtoMember(29)] public double BsBlockadeSizeOptimalBinSize;
        [ProtoMember(30)] public int BsBlockadeSizeBinCount;
        [ProtoMember(31)] public double BsBlockadeDurationMean { get; set; }
        [ProtoMember(32)] public double BsBlockadeDurationMedian { get; set; }
        [ProtoMember(33)] public double BsBlockadeDurationMode { get; set; }
        [ProtoMember(34)] public int BsBlockadeDurationModeCount { get; set; }
        [ProtoMember(35)] public double BsBlockadeDurationVariance { get; set; }
        [ProtoMember(36)] public double BsBlockadeDurationMinimum { get; set; }
        [ProtoMember(37)] public double BsBlockadeDurationMaximum { get; set; }
        [ProtoMember(38)] public double BsBlockadeDurationOptimalBinSize { get; set; }
        [ProtoMember(39)] public int BsBlockadeDurationBinCount { get; set; }
        [ProtoMember(40)] public double BsBlockadeFWHMDurationMean { get; set; }
        [ProtoMember(41)] public double BsBlockadeFWHMDurationMedian { get; set; }
        [ProtoMember(42)] public double BsBlockadeFWHMDurationMode { get; set; }
        [ProtoMember(43)] public int BsBlockadeFWHMDurationModeCount { get; set; }
        [ProtoMember(44)] public double BsBlockadeFWHMDurationVariance;
        [ProtoMember(45)] public double BsBlockadeFWHMDurationMinimum { get; set; }
        [ProtoMember(46)] public double BsBlockadeFWHMDurationMaximum { get; set; }
        [ProtoMember(47)] public double BsBlockadeFWHMDurationOptimalBinSize;
        [ProtoMember(48)] public int BsBlockadeFWHMDurationBinCount { get; set; }
        [ProtoMember(49)] public bool BsUsesVolumeForSize { get; set; }
        [ProtoMember(50)] public double BsAverageRMSValue { get; set; }
        /// <summary>
        /// IsRequired = false is protobuf-net's default. A member equal to 0 is not written, and
        /// reading data without the tag leaves the member at 0, so a stored 0 and a missing tag
        /// read back the same.
        /// </summary>
        [ProtoMember(51, IsRequired = false)] public double RunTime { get; set; }
        [ProtoMember(60, IsRequired = false)] public double BsMeanZetaPotential { get; set; }
        [ProtoMember(65, IsRequired = false)] public double BsZetaPotentialStd { get; set; }
        [ProtoMember(70, IsRequired = false)] public double BsModeZetaPotential { get; set; }
        [ProtoMember(75, IsRequired = false)] public double BsZetaPotentialModeRange { get; set; }
        [ProtoMember(80, IsRequired = false)] public double BsBlockadeDurationModeRange { get; set; }
        [ProtoMember(81, IsRequired = false)] public double BsBlockadeDurationStd { get; set; }
        [ProtoMember(90, IsRequired = false)] public double BsBlockadeFWHMDurationStd { get; set; }
        [ProtoMember(91, IsRequired = false)] public double BsBlockadeFWHMDurationModeRange { get; set; }
        [ProtoMember(100, IsRequired = false)] public double BsBlockadeSizeStd;
        [ProtoMember(101, IsRequired = false)] public double BsBlockadeSizeModeRange;
        [ProtoMember(104, IsRequired = false)] public double BsRawParticleConcentration { get; set; }

        /// <summary>
        /// Tags 120 to 150 carry no IsRequired setting, which protobuf-net treats as false, so they
        /// too read back as false or 0 when absent.
        /// </summary>
        [ProtoMember(120)] public bool IsCal { get; set; }
        [ProtoMember(130)] public double BsdiIMean { get; set; }
        [ProtoMember(140)] public double BsdiIStd { get; set; }
        [ProtoMember(150)] public double BsInvFWHMMean { get; set; }
    }
}

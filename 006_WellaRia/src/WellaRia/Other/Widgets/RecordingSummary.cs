/*
 * Immutable snapshot of one recording's statistics, built once through a large constructor and
 * read through getter-only properties. The constructor copies each argument across, except the
 * three mode intervals for blockade magnitude, duration and FWHM, which it splits into centre and
 * width pairs. StatisticFormat in this namespace supplies display formats for many of these
 * values; for example, F3 makes a blockade magnitude mean of 5.98321 nA show as 5.983.
 */
namespace WellaRia.Other.Widgets;

/// <summary>
/// As a struct, a default instance skips the constructor and has null strings and zero numbers.
/// </summary>
public struct RecordingSummary : IProjectItemSummary
{
    /// <summary>
    /// Run time, raw concentration, mean calibration particle diameter, mean current and timestamp
    /// are nullable, so a recording may lack them; the rest are plain values.
    /// </summary>
    public RecordingSummary(string name, double? runTime_s, double blockadeRate_perMin, int blockadeCount, double? rawConcentration, double? meanCalibrationParticleDiameter,
        double? meanCurrent_nA, double meanRmsNoise_pA, double blockadeMagnitudeMean_nA, double blockadeMagnitudeSd_nA, ContinuousModeInterval blockadeMagnitudeMode_nA, 
        double blockadeDurationMean_ms, double blockadeDurationSd_ms, ContinuousModeInterval blockadeDurationMode_ms, double blockadeFwhmMean_ms,
        double blockadeFwhmSd_ms, ContinuousModeInterval blockadeFwhmMode_ms, double appliedVoltage_mV, double appliedPressure_Pa, ElectrolyteType electrolyteType, string electrolyteName,
        double dilutionFactor, DateTime? recordingTimestamp, string chipID, double samplingFrequency_kSperS, string filters, string parentMeasurements)
    {
        Name = name;
        RunTime_s = runTime_s;
        BlockadeRate_perMin = blockadeRate_perMin;
        BlockadeCount = blockadeCount;
        RawConcentration = rawConcentration;
        MeanCalibrationParticleDiameter = meanCalibrationParticleDiameter;
        MeanCurrent_nA = meanCurrent_nA;
        MeanRmsNoise_pA = meanRmsNoise_pA;
        BlockadeMagnitudeMean_nA = blockadeMagnitudeMean_nA;
        BlockadeMagnitudeSd_nA = blockadeMagnitudeSd_nA;
        // Each mode interval argument is a class, so passing null throws at its first dereference;
        // only its two values are stored.
        BlockadeMagnitudeModeCentre_nA = blockadeMagnitudeMode_nA.IntervalCentre;
        BlockadeMagnitudeModeWidth_nA = blockadeMagnitudeMode_nA.IntervalWidth;
        BlockadeDurationMean_ms = blockadeDurationMean_ms;
        BlockadeDurationSd_ms = blockadeDurationSd_ms;
        BlockadeDurationModeCentre_ms = blockadeDurationMode_ms.IntervalCentre;
        BlockadeDurationModeWidth_ms = blockadeDurationMode_ms.IntervalWidth;
        BlockadeFwhmMean_ms = blockadeFwhmMean_ms;
        BlockadeFwhmSd_ms = blockadeFwhmSd_ms;
        BlockadeFwhmModeCentre_ms = blockadeFwhmMode_ms.IntervalCentre;
        BlockadeFwhmModeWidth_ms = blockadeFwhmMode_ms.IntervalWidth;
        AppliedVoltage_mV = appliedVoltage_mV;
        AppliedPressure_Pa = appliedPressure_Pa;
        ElectrolyteType = electrolyteType;
        ElectrolyteName = electrolyteName;
        DilutionFactor = dilutionFactor;
        RecordingTimestamp = recordingTimestamp;
        ChipID = chipID;
        SamplingFrequency_kSperS = samplingFrequency_kSperS;
        Filters = filters;
        ParentMeasurements = parentMeasurements;
    }

    public string Name { get; }
    /// <summary>
    /// Formatted with F1, a run time of 600.04 s shows as 600.0.
    /// </summary>
    public double? RunTime_s { get; }
    public double BlockadeRate_perMin { get; }
    public int BlockadeCount { get; }
    public double? RawConcentration { get; }
    public double? MeanCalibrationParticleDiameter { get; }
    public double? MeanCurrent_nA { get; }
    /// <summary>
    /// Noise is in picoamperes while current and blockade magnitudes are in nanoamperes; Noise_pA
    /// uses F2.
    /// </summary>
    public double MeanRmsNoise_pA { get; }
    public double BlockadeMagnitudeMean_nA { get; }
    public double BlockadeMagnitudeSd_nA { get; }
    public double BlockadeMagnitudeModeCentre_nA { get; }
    public double BlockadeMagnitudeModeWidth_nA { get; }
    public double BlockadeDurationMean_ms { get; }
    public double BlockadeDurationSd_ms { get; }
    public double BlockadeDurationModeCentre_ms { get; }
    public double BlockadeDurationModeWidth_ms { get; }
    public double BlockadeFwhmMean_ms { get; }
    public double BlockadeFwhmSd_ms { get; }
    public double BlockadeFwhmModeCentre_ms { get; }
    public double BlockadeFwhmModeWidth_ms { get; }
    public double AppliedVoltage_mV { get; }
    public double AppliedPressure_Pa { get; }
    public ElectrolyteType ElectrolyteType { get; }
    public string ElectrolyteName { get; }
    public double DilutionFactor { get; }
    public DateTime? RecordingTimestamp { get; }
    public string ChipID { get; }
    /// <summary>
    /// Sampling frequency is in kilosamples per second and formatted with F0, e.g. 250.
    /// </summary>
    public double SamplingFrequency_kSperS { get; }
    public string Filters { get; }
    public string ParentMeasurements { get; }
}

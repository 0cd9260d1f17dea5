namespace WellaRia.Other.Widgets;

/// <summary>
/// Format strings for the properties of <see cref="RecordingSummary"/> and <see cref="CalibratedMeasurementSummary"/>.
/// </summary>
public static class StatisticFormat
{
    #region Recording
    /// <summary>
    /// e.g. 600.0
    /// </summary>
    public static readonly string RunTime_s = "F1";

    /// <summary>
    /// e.g. 300.0
    /// </summary>
    public static readonly string BlockadeRate_perMin = "F1";

    /// <summary>
    /// e.g. 6.2E+9
    /// </summary>
    public static readonly string Concentration_pPerMl = "0.000E+0";

    /// <summary>
    /// e.g. 13.18
    /// </summary>
    public static readonly string Current_nA = "F2";

    /// <summary>
    /// e.g. 7.65
    /// </summary>
    public static readonly string Noise_pA = "F2";

    /// <summary>
    /// e.g. 5.983
    /// </summary>
    public static readonly string BlockadeMagnitude_nA = "F3";

    /// <summary>
    /// e.g. 2.893
    /// </summary>
    public static readonly string BlockadeDuration_ms = "F3";

    /// <summary>
    /// e.g. 0.8278
    /// </summary>
    public static readonly string BlockadeFwhm_ms = "F4";

    /// <summary>
    /// e.g. 400
    /// </summary>
    public static readonly string Voltage_mV = "F0";

    /// <summary>
    /// e.g. 13500
    /// </summary>
    public static readonly string Pressure_Pa = "F0";

    /// <summary>
    /// e.g. 100
    /// </summary>
    public static readonly string DilutionFactor = "F0";

    /// <summary>
    /// e.g. 250
    /// </summary>
    public static readonly string SampleRate_kSperS = "F0";
    #endregion

    #region Calibrated Measurement
    /// <summary>
    /// e.g. 93
    /// </summary>
    public static readonly string ParticleDiameter_nm = "F0";

    /// <summary>
    /// e.g. 7
    /// </summary>
    public static readonly string ParticleDiameterSd_nm = "F0";

    /// <summary>
    /// e.g. 81.00 / 83.50
    /// </summary>
    public static readonly string ParticleDiameterPercentile_nm = "F2";

    /// <summary>
    /// e.g. 82 / 12
    /// </summary>
    public static readonly string ParticleDiameterMode_nm = "F0";

    /// <summary>
    /// e.g. 1.42
    /// </summary>
    public static readonly string DiameterRatio = "F2";

    /// <summary>
    /// e.g. 11.8
    /// </summary>
    public static readonly string Polydispersity_percent = "F1";

    /// <summary>
    /// e.g. -55.5
    /// </summary>
    public static readonly string ParticleZeta_mV = "F1";

    /// <summary>
    /// e.g. -22
    /// </summary>
    public static readonly string ChipZeta_mV = "F0";

    /// <summary>
    /// e.g. -30
    /// </summary>
    public static readonly string CalibrationParticleZeta_mV = "F0";
    #endregion
}

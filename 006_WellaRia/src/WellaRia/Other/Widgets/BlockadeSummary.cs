namespace WellaRia.Other.Widgets;

/// <summary>
/// All information required to generate a block table report.
/// </summary>
public class BlockadeSummary
{
    #region Properties
    /// <summary>
    /// Name of recording
    /// </summary>
    public string RecordingName { get; set; }
    /// <summary>
    /// Time that blockade starts in recording
    /// </summary>
    public double BlockadeStartTime_s { get; set; }
    /// <summary>
    /// Baseline signal of recording
    /// </summary>
    public double BaselineSignal_nA { get; set; }
    /// <summary>
    /// Average noise signal of recording
    /// </summary>
    public double AverageNoiseSignal_nA { get; set; }
    /// <summary>
    /// Magnitude of blockade event
    /// </summary>
    public double BlockadeMagnitude_nA { get; set; }
    /// <summary>
    /// Duration of blockade event in milliseconds
    /// </summary>
    public double Duration_ms { get; set; }
    /// <summary>
    /// Duration at half magnitude in milliseconds
    /// </summary>
    public double BlockadeFwhmDuration_ms { get; set; }
    /// <summary>
    /// Duration at quarter magnitude in milliseconds
    /// </summary>
    public double BlockadeFwqmDuration_ms { get; set; }
    /// <summary>
    /// FWVOM at 5% in milliseconds
    /// </summary>
    public double Fw005mDuration_ms { get; set; }
    /// <summary>
    /// FWVOM at 10% in milliseconds
    /// </summary>
    public double Fw010mDuration_ms { get; set; }
    /// <summary>
    /// FWVOM at 15% in milliseconds
    /// </summary>
    public double Fw015mDuration_ms { get; set; }
    /// <summary>
    /// FWVOM at 20% in milliseconds
    /// </summary>
    public double Fw020mDuration_ms { get; set; }
    /// <summary>
    /// FWVOM at 25% in milliseconds
    /// </summary>
    public double Fw025mDuration_ms { get; set; }
    /// <summary>
    /// FWVOM at 30% in milliseconds
    /// </summary>
    public double Fw030mDuration_ms { get; set; }
    /// <summary>
    /// FWVOM at 35% in milliseconds
    /// </summary>
    public double Fw035mDuration_ms { get; set; }
    /// <summary>
    /// FWVOM at 40% in milliseconds
    /// </summary>
    public double Fw040mDuration_ms { get; set; }
    /// <summary>
    /// FWVOM at 45% in milliseconds
    /// </summary>
    public double Fw045mDuration_ms { get; set; }
    /// <summary>
    /// FWVOM at 50% in milliseconds
    /// </summary>
    public double Fw050mDuration_ms { get; set; }
    /// <summary>
    /// FWVOM at 60% in milliseconds
    /// </summary>
    public double Fw060mDuration_ms { get; set; }
    /// <summary>
    /// FWVOM at 70% in milliseconds
    /// </summary>
    public double Fw070mDuration_ms { get; set; }
    /// <summary>
    /// FWVOM at 80% in milliseconds
    /// </summary>
    public double Fw080mDuration_ms { get; set; }
    /// <summary>
    /// FWVOM at 90% in milliseconds
    /// </summary>
    public double Fw090mDuration_ms { get; set; }
    /// <summary>
    /// Particle diameter in nanometers (null for recordings).
    /// </summary>
    public double? ParticleDiameter_nm { get; set; }
    /// <summary>
    /// Particle volume in nanometers cubed (null for recordings).
    /// </summary>
    public double? ParticleVolume_nmCubed { get; set; }
    /// <summary>
    /// Particle zeta value in milli-volts (null for recordings).
    /// </summary>
    public double? ParticleZeta_mV { get; set; }
    #endregion
}

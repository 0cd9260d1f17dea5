/*
 * Immutable snapshot of a calibrated measurement's statistics, filled once through one large
 * constructor and exposed through getter-only properties. The constructor copies each argument to
 * its property, except the diameter mode interval, which it splits into separate centre and width
 * values. StatisticFormat in this namespace gives the display format for many of these values,
 * such as F0 for particle diameter and F2 for D90/D10.
 */
namespace WellaRia.Other.Widgets;
/// <summary>
/// As a struct, default(CalibratedMeasurementSummary) skips the constructor, leaving strings null
/// and numbers zero.
/// </summary>
public struct CalibratedMeasurementSummary : IProjectItemSummary
{
    /// <summary>
    /// Zeta and concentration arguments are nullable doubles; the diameter statistics and particle
    /// count are plain values that must be given.
    /// </summary>
    public CalibratedMeasurementSummary(string name, string type, CalibrationType calibrationType, double? sampleRawConcentration,
        double? sampleMeasuredConcentration, double? particleZetaMean_mV, double? particleZetaSd_mV, double? z10_mV, double? z50_mV, double? z90_mV,
        string deviceType, double? chipZeta_mV, double? nanoPoreZeta_mV, double? calibrationParticleZeta_mV, int particleCount, double particleDiameterMean_nm,
        double particleDiameterSd_nm, double d10_nm, double d50_nm, double d90_nm, double d90_D10, double span, double smallestParticleDetected_nm,
        double largestParticleDetected_nm, ContinuousModeInterval particleDiameterMode_nm, string sampleRecordings, string calibrationRecordings,
        string filters, string subsetFilters)
    {
        Name = name;
        Type = type;
        CalibrationType = calibrationType;
        DeviceType = deviceType;
        NanoPoreZeta_mV = nanoPoreZeta_mV;
        ParticleZetaMean_mV = particleZetaMean_mV;
        ParticleZetaSd_mV = particleZetaSd_mV;
        Z10_mV = z10_mV;
        Z50_mV = z50_mV;
        Z90_mV = z90_mV;
        ChipZeta_mV = chipZeta_mV;
        CalibrationParticleZeta_mV = calibrationParticleZeta_mV;
        SampleRawConcentration = sampleRawConcentration;
        SampleMeasuredConcentration = sampleMeasuredConcentration;
        ParticleCount = particleCount;
        ParticleDiameterMean_nm = particleDiameterMean_nm;
        ParticleDiameterSd_nm = particleDiameterSd_nm;
        D10_nm = d10_nm;
        D50_nm = d50_nm;
        D90_nm = d90_nm;
        D90_D10 = d90_D10;
        Span = span;
        SmallestParticleDetected_nm = smallestParticleDetected_nm;
        LargestParticleDetected_nm = largestParticleDetected_nm;
        // particleDiameterMode_nm is a class, so a null argument throws here; only its centre and
        // width are kept, not the object.
        ParticleDiameterModeCentre_nm = particleDiameterMode_nm.IntervalCentre;
        ParticleDiameterModeWidth_nm = particleDiameterMode_nm.IntervalWidth;
        SampleRecordings = sampleRecordings;
        CalibrationRecordings = calibrationRecordings;
        Filters = filters;
        SubsetFilters = subsetFilters;
    }

    public string Name { get; }
    public string Type { get; }
    public CalibrationType CalibrationType { get; }
    public string DeviceType { get; }
    public double? NanoPoreZeta_mV { get; }
    public double? ParticleZetaMean_mV { get; }
    public double? ParticleZetaSd_mV { get; }
    public double? Z10_mV { get; }
    public double? Z50_mV { get; }
    public double? Z90_mV { get; }
    public double? ChipZeta_mV { get; }
    public double? CalibrationParticleZeta_mV { get; }
    public double? SampleRawConcentration { get; }
    public double? SampleMeasuredConcentration { get; }
    public int ParticleCount { get; }
    public double ParticleDiameterMean_nm { get; }
    public double ParticleDiameterSd_nm { get; }
    /// <summary>
    /// D10, D50 and D90 use the F2 percentile format, e.g. 81.00.
    /// </summary>
    public double D10_nm { get; }
    public double D50_nm { get; }
    public double D90_nm { get; }
    public double D90_D10 { get; }
    public double Span { get; }
    public double SmallestParticleDetected_nm { get; }
    public double LargestParticleDetected_nm { get; }
    /// <summary>
    /// With F0 formatting, a centre of 82.4 and a width of 12.1 display as 82 and 12.
    /// </summary>
    public double ParticleDiameterModeCentre_nm { get; }
    public double ParticleDiameterModeWidth_nm { get; }
    public string SampleRecordings { get; }
    public string CalibrationRecordings { get; }
    /// <summary>
    /// Filters and subset filters are held as single strings rather than as collections.
    /// </summary>
    public string Filters { get; }
    public string SubsetFilters { get; }
}

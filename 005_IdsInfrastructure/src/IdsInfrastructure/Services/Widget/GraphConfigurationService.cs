/*
 * Supplies default histogram and scatter plot configurations, bin sizes and axis labels for the
 * widgets. The two CreateDefault dispatchers select a per-type builder. The Update methods rewrite
 * labels on an existing configuration in place and return that same object. Every switch throws
 * InvalidOperationException for an enum value it does not list.
 */
using WellaRia.Other.Widgets;

namespace IdsInfrastructure.Services.Widget;

public class GraphConfigurationService : IGraphConfigurationService
{
    /// <summary>
    /// These label strings are shared by the default builders and the Update methods, so a
    /// relabelled axis shows the same text a fresh default would.
    /// </summary>
    private static readonly string _percentageString = "% Population";
    private static readonly string _countString = "Count";
    private static readonly string _concentration_pPerMlString = "Concentration (particles/mL)";
    private static readonly string _particleDiameterString = "Particle Diameter (nm)";
    private static readonly string _nominalParticleVolumeString = "Nominal Particle Volume (fL)";
    /// <summary>
    /// This one static value is returned for every histogram type other than ParticleSize, whatever
    /// unit that histogram holds.
    /// </summary>
    private static readonly BinSizeRange _defaultBinSizeRange = new(0.01, 0.001, 100);

    /// <summary>
    /// Diameter_nm gives a default bin of 0.7 and Volume_fL gives 0.00005. Any other unit throws.
    /// </summary>
    public double GetDefaultParticleSizeBinSize(ParticleSizeUnit particleSizeUnit)
    {
        return particleSizeUnit switch
        {
            ParticleSizeUnit.Diameter_nm => 0.7,
            ParticleSizeUnit.Volume_fL => 0.00005,
            _ => throw new InvalidOperationException("Unsupported Particle Size Unit")
        };
    }

    /// <summary>
    /// Only ParticleSize histograms depend on the unit. For example, ParticleSize with Volume_fL
    /// gives BinSizeRange(0.000001, 0.000001, 100), while a BlockadeMagnitude histogram gets
    /// _defaultBinSizeRange even if its ParticleSizeUnit is set.
    /// </summary>
    public BinSizeRange GetBinSizeRange(HistogramConfiguration histogramConfiguration)
    {
        if (histogramConfiguration.HistogramType != HistogramType.ParticleSize)
            return _defaultBinSizeRange;

        return histogramConfiguration.ParticleSizeUnit switch
        {
            ParticleSizeUnit.Diameter_nm => new BinSizeRange(0.1, 0.01, 1000),
            ParticleSizeUnit.Volume_fL => new BinSizeRange(0.000001, 0.000001, 100),
            _ => throw new InvalidOperationException("Unsupported Particle Size Unit")
        };
    }

    /// <summary>
    /// Maps the histogram unit type to the Y axis text, for both default creation and relabelling.
    /// </summary>
    private string _getYAxisLabel(HistogramUnitType unitType)
    {
        return unitType switch
        {
            HistogramUnitType.Percentage => _percentageString,
            HistogramUnitType.Count => _countString,
            HistogramUnitType.Concentration_pPerMl => _concentration_pPerMlString,
            _ => throw new InvalidOperationException("Unsupported Histogram Unit Type")
        };
    }

    /// <summary>
    /// calibrationType is used only on the ParticleSize branch; every other histogram type ignores
    /// it.
    /// </summary>
    public HistogramConfiguration CreateDefaultHistogramConfiguration(
        HistogramType histogramType,
        CalibrationType? calibrationType = null)
    {
        return histogramType switch
        {
            HistogramType.BlockadeDuration => CreateDefaultBlockadeDurationHistogramConfiguration(),
            HistogramType.BlockadeFwhm => CreateDefaultBlockadeFwhmHistogramConfiguration(),
            HistogramType.BlockadeMagnitude => CreateDefaultBlockadeMagnitudeHistogramConfiguration(),
            HistogramType.ParticleSize => CreateDefaultParticleSizeHistogramConfiguration(calibrationType),
            HistogramType.ParticleCharge => CreateDefaultParticleChargeHistogramConfiguration(),
            _ => throw new InvalidOperationException("Unsupported Histogram Type")
        };
    }

    /// <summary>
    /// The blockade defaults all use a percentage Y axis. Duration and FWHM use a bin size of 0.01,
    /// while magnitude below uses 0.025.
    /// </summary>
    public HistogramConfiguration CreateDefaultBlockadeDurationHistogramConfiguration()
    {
        return new HistogramConfiguration(
            "Blockade Duration",
            "Blockade Baseline Duration (ms)",
            _percentageString,
            0.01,
            HistogramType.BlockadeDuration,
            HistogramUnitType.Percentage);
    }

    public HistogramConfiguration CreateDefaultBlockadeFwhmHistogramConfiguration()
    {
        return new HistogramConfiguration(
            "Blockade FWHM",
            "Blockade FWHM Duration (ms)",
            _percentageString,
            0.01,
            HistogramType.BlockadeFwhm,
            HistogramUnitType.Percentage);
    }

    public HistogramConfiguration CreateDefaultBlockadeMagnitudeHistogramConfiguration()
    {
        return new HistogramConfiguration(
            "Blockade Magnitude",
            "Blockade Magnitude (nA)",
            _percentageString,
            0.025,
            HistogramType.BlockadeMagnitude,
            HistogramUnitType.Percentage);
    }

    /// <summary>
    /// Only SizeAndConcentration switches the Y axis to concentration. A null or any other
    /// calibration type gives Percentage with "% Population". The X axis is always diameter, with
    /// bin size 0.7 taken from GetDefaultParticleSizeBinSize.
    /// </summary>
    public HistogramConfiguration CreateDefaultParticleSizeHistogramConfiguration(CalibrationType? calibrationType)
    {
        var unitType = calibrationType == CalibrationType.SizeAndConcentration ?
            HistogramUnitType.Concentration_pPerMl :
            HistogramUnitType.Percentage;
        var yAxisLabel = _getYAxisLabel(unitType);
        var binSize = GetDefaultParticleSizeBinSize(ParticleSizeUnit.Diameter_nm);

        return new HistogramConfiguration(
            "Particle Size",
            _particleDiameterString,
            yAxisLabel,
            binSize,
            HistogramType.ParticleSize,
            unitType);
    }

    /// <summary>
    /// The charge histogram uses a bin size of 1 on a zeta potential axis in mV.
    /// </summary>
    public HistogramConfiguration CreateDefaultParticleChargeHistogramConfiguration()
    {
        return new HistogramConfiguration(
            "Particle Charge",
            "Particle Zeta Potential (mV)",
            _percentageString,
            1,
            HistogramType.ParticleCharge,
            HistogramUnitType.Percentage);
    }

    /// <summary>
    /// The existing object is mutated and returned. Histograms that are not ParticleSize come back
    /// untouched, so an unsupported unit throws only for ParticleSize. Only the X label changes;
    /// the bin size is not recomputed here.
    /// </summary>
    public HistogramConfiguration UpdateHistogramConfigurationParticleSizeUnitLabel(HistogramConfiguration existingConfiguration)
    {
        if (existingConfiguration.HistogramType == HistogramType.ParticleSize)
        {
            var xAxisString = existingConfiguration.ParticleSizeUnit switch
            {
                ParticleSizeUnit.Diameter_nm => _particleDiameterString,
                ParticleSizeUnit.Volume_fL => _nominalParticleVolumeString,
                _ => throw new InvalidOperationException("Unsupported Particle Size Unit")
            };
            existingConfiguration.XAxisLabel = xAxisString;
        }

        return existingConfiguration;
    }

    /// <summary>
    /// Only the three scatter types whose defaults carry a particle diameter label are relabelled.
    /// The blockade-only and time-based plots are returned unchanged.
    /// </summary>
    public ScatterPlotConfiguration UpdateScatterPlotConfigurationParticleSizeUnitLabel(ScatterPlotConfiguration existingConfiguration)
    {
        if (existingConfiguration.ScatterPlotType is ScatterPlotType.ParticleSizeVsCharge or ScatterPlotType.BlockadeFwhmVsParticleSize or ScatterPlotType.BlockadeDurationVsParticleSize)
        {
            var xAxisString = existingConfiguration.ParticleSizeUnit switch
            {
                ParticleSizeUnit.Diameter_nm => _particleDiameterString,
                ParticleSizeUnit.Volume_fL => _nominalParticleVolumeString,
                _ => throw new InvalidOperationException("Unsupported Particle Size Unit")
            };
            existingConfiguration.XAxisLabel = xAxisString;
        }

        return existingConfiguration;
    }

    /// <summary>
    /// The lookup runs before the assignment. An unsupported UnitType therefore throws without
    /// altering the existing YAxisLabel.
    /// </summary>
    public HistogramConfiguration UpdateHistogramConfigurationYAxisLabel(HistogramConfiguration existingConfiguration)
    {
        var yAxisString = _getYAxisLabel(existingConfiguration.UnitType);
        existingConfiguration.YAxisLabel = yAxisString;

        return existingConfiguration;
    }

    /// <summary>
    /// Each scatter type maps to one builder. An unlisted type throws rather than returning null.
    /// </summary>
    public ScatterPlotConfiguration CreateDefaultScatterPlotConfiguration(ScatterPlotType scatterPlotType)
    {
        return scatterPlotType switch
        {
            ScatterPlotType.BlockadeFwhmVsMagnitude => CreateDefaultFwhmVsMagnitudeScatterPlotConfiguration(),
            ScatterPlotType.BlockadeFwhmVsDuration => CreateDefaultFwhmVsDurationScatterPlotConfiguration(),
            ScatterPlotType.BlockadeDurationVsMagnitude => CreateDefaultBlockadeDurationVsMagnitudeScatterPlotConfiguration(),
            ScatterPlotType.ParticleSizeVsCharge => CreateDefaultParticleSizeVsChargeScatterPlotConfiguration(),
            ScatterPlotType.BlockadeFwhmVsParticleSize => CreateDefaultBlockadeFwhmVsParticleSizeScatterPlotConfiguration(),
            ScatterPlotType.BlockadeDurationVsParticleSize => CreateDefaultBlockadeDurationVsParticleSizeScatterPlotConfiguration(),
            ScatterPlotType.BlockadeCountVsBlockadeStartTime => CreateDefaultBlockadeCountVsBlockadeStartTimeScatterPlotConfiguration(),
            _ => throw new InvalidOperationException("Unsupported Scatter Plot Type")
        };
    }

    public ScatterPlotConfiguration CreateDefaultFwhmVsMagnitudeScatterPlotConfiguration()
    {
        return new ScatterPlotConfiguration(
            "Blockade FWHM Vs Blockade Magnitude",
            "Blockade Magnitude (nA)",
            "Blockade FWHM Duration (ms)",
            ScatterPlotType.BlockadeFwhmVsMagnitude);
    }

    public ScatterPlotConfiguration CreateDefaultFwhmVsDurationScatterPlotConfiguration()
    {
        return new ScatterPlotConfiguration(
            "Blockade FWHM Vs Blockade Duration",
            "Blockade Baseline Duration (ms)",
            "Blockade FWHM Duration (ms)",
            ScatterPlotType.BlockadeFwhmVsDuration);
    }

    public ScatterPlotConfiguration CreateDefaultBlockadeDurationVsMagnitudeScatterPlotConfiguration()
    {
        return new ScatterPlotConfiguration(
            "Blockade Duration Vs Blockade Magnitude",
            "Blockade Magnitude (nA)",
            "Blockade Baseline Duration (ms)",
            ScatterPlotType.BlockadeDurationVsMagnitude);
    }

    /// <summary>
    /// This literal equals _particleDiameterString, so relabelling a plot back to Diameter_nm
    /// restores exactly this text.
    /// </summary>
    public ScatterPlotConfiguration CreateDefaultParticleSizeVsChargeScatterPlotConfiguration()
    {
        return new ScatterPlotConfiguration(
            "Particle Size Vs Particle Charge",
            "Particle Diameter (nm)",
            "Particle Zeta Potential (mV)",
            ScatterPlotType.ParticleSizeVsCharge);
    }

    public ScatterPlotConfiguration CreateDefaultBlockadeFwhmVsParticleSizeScatterPlotConfiguration()
    {
        return new ScatterPlotConfiguration(
            "Blockade FWHM Vs Particle Size",
            "Particle Diameter (nm)",
            "Blockade FWHM Duration (ms)",
            ScatterPlotType.BlockadeFwhmVsParticleSize);
    }

    public ScatterPlotConfiguration CreateDefaultBlockadeDurationVsParticleSizeScatterPlotConfiguration()
    {
        return new ScatterPlotConfiguration(
            "Blockade Duration Vs Particle Size",
            "Particle Diameter (nm)",
            "Blockade Baseline Duration (ms)",
            ScatterPlotType.BlockadeDurationVsParticleSize);
    }

    /// <summary>
    /// Neither axis refers to particle size, so the particle size Update method never alters this
    /// plot.
    /// </summary>
    public ScatterPlotConfiguration CreateDefaultBlockadeCountVsBlockadeStartTimeScatterPlotConfiguration()
    {
        return new ScatterPlotConfiguration(
            "Blockade Count Vs Blockade Start Time",
            "Time (s)",
            "Blockade Count",
            ScatterPlotType.BlockadeCountVsBlockadeStartTime);
    }
}

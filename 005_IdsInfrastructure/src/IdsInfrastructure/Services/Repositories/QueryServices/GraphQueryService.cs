/*
 * Builds the data queries behind histogram and scatter-plot widgets for particles and blockades,
 * and estimates histogram bin sizes. Each public method picks LINQ value expressions, mostly from
 * the injected expression service, according to the configuration's histogram or scatter-plot
 * type. It passes them with the entity query to the widget query service, which builds the bins or
 * points. Duration histograms bin a value shifted by half a sample. The automatic bin-size
 * estimate reads values into memory, sorts them and derives a width from the fullest coarse bin.
 */
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Other.Widgets;
using static IdsInfrastructure.Services.Repositories.QueryServices.AggregateQueryService;
using WellaRia.Services.Widgets;
using IdsInfrastructure.Services.Widget.Graphing;
using System.Linq.Expressions;

namespace IdsInfrastructure.Services.Repositories.QueryServices;

public class GraphQueryService: IGraphQueryService
{
    /// <summary>
    /// Both services are set once in the constructor and shared by every query method; this class
    /// keeps no other state.
    /// </summary>
    private IWidgetQueryService _widgetQueryService;
    private IQueryExpressionService _queryExpressionService;

    public GraphQueryService(IWidgetQueryService widgetQueryService, IQueryExpressionService queryExpressionService) 
        {
            _widgetQueryService = widgetQueryService;
            _queryExpressionService = queryExpressionService;
        }
    
    /// <summary>
    /// Maps the histogram type to the particle value to bin, with size in the configured size unit.
    /// Any blockade type throws.
    /// </summary>
    private Expression<Func<Particle, double>> _particleHistogramValue(HistogramConfiguration histogramConfiguration)
    {
        return histogramConfiguration.HistogramType switch
        {
            HistogramType.ParticleSize => _queryExpressionService.CreateParticleSizeExpression(histogramConfiguration.ParticleSizeUnit),
            HistogramType.ParticleCharge => _queryExpressionService.CreateParticleChargeMVExpression(),
            _ => throw new InvalidOperationException($"Cannot get histogram data of type {histogramConfiguration.HistogramType} from particles")
        };
    }
    
    /// <summary>
    /// Unshifted blockade value per histogram type, with duration in milliseconds from the sample
    /// frequency. The bin-size estimate uses this, while the histogram query bins the shifted value
    /// from _blockadeBinnedValue.
    /// </summary>
    private Expression<Func<Blockade, double>> _blockadeHistogramValue(HistogramConfiguration histogramConfiguration, double sampleFrequency_Hz)
        => histogramConfiguration.HistogramType switch {
            HistogramType.BlockadeDuration => _queryExpressionService.CreateBlockadeDurationMillisecondsExpression(sampleFrequency_Hz),
            HistogramType.BlockadeFwhm => _queryExpressionService.CreateBlockadeFwhmDurationMillisecondsExpression(),
            HistogramType.BlockadeMagnitude =>  _queryExpressionService.CreateBlockadeMagnitudeNAExpression(),
            _ => throw new InvalidOperationException($"Cannot display {histogramConfiguration.HistogramType} for Blockades")
        };

    // Half a sample, by which Blockade durations are shifted before they are binned.
    private static readonly double _durationBinningShift_samples = 0.5;

    // The value to histogram for a Blockade. Durations are shifted by half a sample before their bin is
    // computed; all other values are binned as they are.
    private Expression<Func<Blockade, double>> _blockadeBinnedValue(HistogramConfiguration histogramConfiguration, double sampleFrequency_Hz)
        => histogramConfiguration.HistogramType switch {
            HistogramType.BlockadeDuration => _queryExpressionService.CreateBlockadeDurationMillisecondsExpression(sampleFrequency_Hz, _durationBinningShift_samples),
            _ => _blockadeHistogramValue(histogramConfiguration, sampleFrequency_Hz),
        };

    // Estimate a bin width from the value distribution. Returns null when there are fewer than two
    // entities or when no bin width can be chosen.
    private AutomaticBinSizeEstimate? _automaticBinSize<EntityType>(
        IQueryable<EntityType> entities, Expression<Func<EntityType, double>> value)
    {
        // The projection runs through the query, but every value is then held in memory, since
        // sorting, percentiles and grouping happen here.
        List<double> values = entities.Select(value).ToList();
        // With zero or one value there is no spread to size bins from, so there is no estimate.
        if (values.Count < 2) return null;
        // The percentile lookups and values[0] as the minimum rely on this ascending order.
        values.Sort();

        // Use the 1st/99th percentiles rather than the exact minimum/maximum, so a tiny number of outlier
        // entities can't force a far-too-coarse bin width.
        double lowHistogramValue = PercentileOf(values, 0.01);
        double highHistogramValue = PercentileOf(values, 0.99);

        // Step 1: a coarse bin width for the range between the 1st and 99th percentiles.
        double? coarseBinWidth = AutomaticBinSize.CoarseBinWidth(lowHistogramValue, highHistogramValue);
        // A null coarse width, as decided by AutomaticBinSize, stops the estimate before any
        // binning.
        if (coarseBinWidth == null) return null;

        // Step 2: bin the data by coarseBinWidth, starting its first bin at the minimum data value, and
        // derive the estimate from the count of the fullest bin.
        double coarseFirstBinStart = WidgetQueryService.FirstBinStart(values[0], coarseBinWidth.Value);
        // Each value's coarse bin index is floor((value - start) / width). For example, with start
        // 10 and width 2, the value 15 falls in bin 2 (values 14 to 16). Max keeps the largest
        // group count, and there is always at least one group here.
        int fullestBin = values
            .GroupBy(sortedValue => Math.Floor((sortedValue - coarseFirstBinStart) / coarseBinWidth.Value))
            .Max(coarseBin => coarseBin.Count());
        double? bestEstimate = AutomaticBinSize.FromFullestBin(coarseBinWidth.Value, fullestBin);
        if (bestEstimate == null) return null;

        // The returned range is the 1st to 99th percentile span, not the full data range.
        return new AutomaticBinSizeEstimate(bestEstimate.Value, lowHistogramValue, highHistogramValue, 0);
    }

    /// <summary>
    /// Builds the binned particle histogram with the user-chosen BinSize. The sample frequency
    /// takes no part in particle values.
    /// </summary>
    public IQueryable<HistogramBin> GetHistogramQuery(
        IQueryable<Particle> particles, HistogramConfiguration histogramConfiguration, double sampleFrequeyncy_Hz)
    {
        return _widgetQueryService.CreateHistogramQuery(particles,
            _particleHistogramValue(histogramConfiguration), histogramConfiguration.BinSize);
    }

    /// <summary>
    /// Blockade histograms bin the shifted value, so a duration sits half a sample later than its
    /// plain value.
    /// </summary>
    public IQueryable<HistogramBin> GetHistogramQuery(
        IQueryable<Blockade> blockades, HistogramConfiguration histogramConfiguration, double sampleFrequency_Hz)
    {
        return _widgetQueryService.CreateHistogramQuery(blockades,
            _blockadeBinnedValue(histogramConfiguration, sampleFrequency_Hz), histogramConfiguration.BinSize);
    }

    public AutomaticBinSizeEstimate? GetAutomaticHistogramBinSize(
        IQueryable<Blockade> blockades, HistogramConfiguration histogramConfiguration, double sampleFrequency_Hz)
    {
        // The estimate is computed on unshifted values, even though the matching histogram query
        // bins shifted durations.
        AutomaticBinSizeEstimate? estimate = _automaticBinSize(blockades, _blockadeHistogramValue(histogramConfiguration, sampleFrequency_Hz));

        // A duration histogram bin is never narrower than one sample, and its bin size steps by one sample.
        if (estimate != null && histogramConfiguration.HistogramType == HistogramType.BlockadeDuration)
        {
            // One sample's length in milliseconds. For example, at 250000 Hz this is 0.004 ms, so
            // an estimated 0.001 ms bin becomes 0.004 ms, with a step of 0.004 ms.
            double durationSampleDuration_ms = 1000d / sampleFrequency_Hz;
            estimate = estimate.Value with
            {
                BinSize = Math.Max(estimate.Value.BinSize, durationSampleDuration_ms),
                BinSizeStep = durationSampleDuration_ms,
            };
        }

        return estimate;
    }

    /// <summary>
    /// Particles get no post-adjustment. Size and charge estimates are returned exactly as
    /// computed.
    /// </summary>
    public AutomaticBinSizeEstimate? GetAutomaticHistogramBinSize(
        IQueryable<Particle> particles, HistogramConfiguration histogramConfiguration)
        => _automaticBinSize(particles, _particleHistogramValue(histogramConfiguration));

    // Dispatch based on entity type
    public IQueryable<ScatterPlotPoint> GetScatterPlotQuery(
        IQueryable<Blockade> blockades, 
        ScatterPlotConfiguration scatterPlotConfiguration, 
        double sampleFrequency_Hz)
    {
        // Only blockade-only plot types are accepted here. Count versus start time is also
        // reachable through the particle overload.
        return scatterPlotConfiguration.ScatterPlotType switch
        {
            ScatterPlotType.BlockadeFwhmVsDuration => GetBlockadeFwhmOverBlockadeDurationData(blockades, scatterPlotConfiguration, sampleFrequency_Hz),
            ScatterPlotType.BlockadeFwhmVsMagnitude => GetBlockadeFwhmOverBlockadeMagnitudeData(blockades, scatterPlotConfiguration),
            ScatterPlotType.BlockadeDurationVsMagnitude => GetBlockadeDurationVsBlockadeMagnitude(blockades, scatterPlotConfiguration, sampleFrequency_Hz),
            ScatterPlotType.BlockadeCountVsBlockadeStartTime => GetBlockadeCountVsTimeData(blockades, scatterPlotConfiguration, sampleFrequency_Hz),
            _ => throw new InvalidOperationException($"Cannot display {scatterPlotConfiguration.ScatterPlotType} for Blockades")
        };
    }

    public IQueryable<ScatterPlotPoint> GetScatterPlotQuery(
        IQueryable<Particle> particles,
        IQueryable<Blockade> blockades, 
        ScatterPlotConfiguration scatterPlotConfiguration, 
        double sampleFrequency_Hz)
    {
        
        // Particle plot types that need blockade data receive both queries and join them
        // themselves. Any other type throws.
        return scatterPlotConfiguration.ScatterPlotType switch
        {
            ScatterPlotType.BlockadeFwhmVsParticleSize => GetBlockadeFwhmVsParticleSizeData(particles, blockades, scatterPlotConfiguration),
            ScatterPlotType.BlockadeDurationVsParticleSize => GetBlockadeDurationVsParticleSizeData(particles, blockades, scatterPlotConfiguration, sampleFrequency_Hz),
            ScatterPlotType.ParticleSizeVsCharge => GetParticleChargeVsParticleSizeData(particles, scatterPlotConfiguration),
            ScatterPlotType.BlockadeCountVsBlockadeStartTime => GetBlockadeCountVsTimeData(blockades, scatterPlotConfiguration, sampleFrequency_Hz),
            _ => throw new InvalidOperationException($"Cannot display {scatterPlotConfiguration.ScatterPlotType} for Particles")
        };
    }

    // Query for specific scatter plot types
    public IQueryable<ScatterPlotPoint> GetBlockadeFwhmOverBlockadeDurationData(
        IQueryable<Blockade> blockades, ScatterPlotConfiguration scatterPlotConfiguration, double sampleFrequency_Hz)
    {
        // X is blockade duration and Y is FWHM duration, both in milliseconds.
        return _widgetQueryService.CreateScatterPlotQuery(
            blockades, 
            _queryExpressionService.CreateBlockadeDurationMillisecondsExpression(sampleFrequency_Hz), 
            _queryExpressionService.CreateBlockadeFwhmDurationMillisecondsExpression()
        );
    }
    
        // Query for specific scatter plot types
    public IQueryable<ScatterPlotPoint> GetBlockadeFwhmOverBlockadeMagnitudeData(
        IQueryable<Blockade> blockades, ScatterPlotConfiguration scatterPlotConfiguration)
    {
        // X is blockade magnitude and Y is FWHM duration in milliseconds.
        return _widgetQueryService.CreateScatterPlotQuery(
            blockades, 
            _queryExpressionService.CreateBlockadeMagnitudeNAExpression(), 
            _queryExpressionService.CreateBlockadeFwhmDurationMillisecondsExpression()
        );
    }
    
    /// <summary>
    /// Pairs each particle with its blockade through BlockadeId. Particles whose BlockadeId matches
    /// no blockade produce no point.
    /// </summary>
    public IQueryable<ScatterPlotPoint> GetBlockadeFwhmVsParticleSizeData(
        IQueryable<Particle> particles,
        IQueryable<Blockade> blockades, ScatterPlotConfiguration scatterPlotConfiguration)
    {
        // The join is an inner join, so a blockade with several particles appears once per
        // particle.
        var particleBlockadePair = particles.Join(
            blockades, particle => particle.BlockadeId, blockade => blockade.Id,
            (particle, blockade) => new { Particle = particle, Blockade = blockade });

        // Y is the duration measured at half the blockade magnitude, converted from seconds to
        // milliseconds. Single expects exactly one such duration entry per blockade.
        if (scatterPlotConfiguration.ParticleSizeUnit == ParticleSizeUnit.Diameter_nm)
        {
            return _widgetQueryService.CreateScatterPlotQuery(particleBlockadePair,
                bp => bp.Particle.Diameter_nM,
                bp => 1000 * bp.Blockade.Durations.Single(d => d.BlockadeMagnitudeProportion == 0.5).Duration_Seconds!.Value);
        }

        // Any unit other than Diameter_nm plots volume divided by 1e9, so 2e9 nm³ plots as 2.
        return _widgetQueryService.CreateScatterPlotQuery(particleBlockadePair,
            bp => bp.Particle.Volume_nMCubed / 1e9, 
            bp => 1000 * bp.Blockade.Durations.Single(d => d.BlockadeMagnitudeProportion == 0.5).Duration_Seconds!.Value);
    }

    /// <summary>
    /// Same particle-to-blockade join as the FWHM plot, but Y is the full blockade length in
    /// samples rather than a stored duration.
    /// </summary>
    public IQueryable<ScatterPlotPoint> GetBlockadeDurationVsParticleSizeData(
        IQueryable<Particle> particles,
        IQueryable<Blockade> blockades,
        ScatterPlotConfiguration scatterPlotConfiguration,
        double sampleFrequency_Hz)
    {
        var particleBlockadePair = particles.Join(
            blockades, particle => particle.BlockadeId, blockade => blockade.Id,
            (particle, blockade) => new { Particle = particle, Blockade = blockade });

        if (scatterPlotConfiguration.ParticleSizeUnit == ParticleSizeUnit.Diameter_nm)
        {
            // Duration in milliseconds is the index span over the sample frequency. For example,
            // 250 samples at 250000 Hz gives 1 ms.
            return _widgetQueryService.CreateScatterPlotQuery(particleBlockadePair,
                bp => bp.Particle.Diameter_nM,
                bp => 1000 * (bp.Blockade.BlockadeEndIndex - bp.Blockade.BlockadeStartIndex) / sampleFrequency_Hz);
        }

        // Volume branch, scaled by 1e9 as in the FWHM plot.
        return _widgetQueryService.CreateScatterPlotQuery(particleBlockadePair,
            bp => bp.Particle.Volume_nMCubed / 1e9, 
            bp => 1000 * (bp.Blockade.BlockadeEndIndex - bp.Blockade.BlockadeStartIndex) / sampleFrequency_Hz);
    }

    /// <summary>
    /// X is magnitude and Y is duration in milliseconds, the reverse axis order of the
    /// FWHM-versus-duration plot.
    /// </summary>
    public IQueryable<ScatterPlotPoint> GetBlockadeDurationVsBlockadeMagnitude(
        IQueryable<Blockade> blockades, ScatterPlotConfiguration scatterPlotConfiguration, double sampleFrequency_Hz
        )
    {
        return _widgetQueryService.CreateScatterPlotQuery(
            blockades, 
            _queryExpressionService.CreateBlockadeMagnitudeNAExpression(), 
            _queryExpressionService.CreateBlockadeDurationMillisecondsExpression(sampleFrequency_Hz)
        );
    }

    /// <summary>
    /// Size follows the configured unit through the expression service, and Y is charge.
    /// </summary>
    public IQueryable<ScatterPlotPoint> GetParticleChargeVsParticleSizeData(
        IQueryable<Particle> particles,
        ScatterPlotConfiguration scatterPlotConfiguration
        )
    {
        return _widgetQueryService.CreateScatterPlotQuery(
            particles,
            _queryExpressionService.CreateParticleSizeExpression(scatterPlotConfiguration.ParticleSizeUnit),
            _queryExpressionService.CreateParticleChargeMVExpression()
        );
    }
    
    /// <summary>
    /// Produces a cumulative count curve where each blockade adds one point, and its height is its
    /// running number.
    /// </summary>
    public IQueryable<ScatterPlotPoint> GetBlockadeCountVsTimeData(
        IQueryable<Blockade> blockades, ScatterPlotConfiguration scatterPlotConfiguration, double sampleFrequency_Hz)
    {
        // Loads every blockade into memory so each can be numbered in the order the query returns
        // them. The count is only rising if that order follows start time.
        var blockadesWithIndices = blockades
            .ToList()
            .Select((b, i) => new 
            { 
                Blockade = b,
                Index = i
            })
            .AsQueryable();
        // X is start time in seconds and Y is the 1-based count. For example, the third blockade,
        // starting at index 50000 at 25000 Hz, plots at (2, 3).
        return _widgetQueryService.CreateScatterPlotQuery(
            blockadesWithIndices, 
            bi => bi.Blockade.BlockadeStartIndex / sampleFrequency_Hz, 
            bi => bi.Index + 1
        );
    }
    
}

/*
 * Answers particle questions for a calibrated measurement or for one of its measurement subsets:
 * histogram and scatter data, diameter and zeta statistics, particle counts, concentrations and
 * paged blockade summaries, plus staging new particles in the database context. Each public method
 * first builds a particle or blockade query through an injected query service, scoped either by
 * the calibrated measurement or by the subset, then hands that query to the summary stats, graph
 * or join services for the result. Concentration is the shared piece: a private helper gathers
 * blockades recording by recording to get the sample concentration, and the public methods scale
 * it by the share of blockades or particles kept. Histograms convert their bins to count,
 * percentage or concentration units before the points factory turns them into graph points.
 */
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Other.Widgets;
using WellaRia.Services.Measurements;
using IdsInfrastructure.EF;
using IdsInfrastructure.Services.Repositories.QueryServices;
using IdsInfrastructure.Services.Widget;
using IdsInfrastructure.Services.Widget.Graphing;

namespace IdsInfrastructure.Services.Repositories;

/// <summary>
/// Most public methods come in pairs, one scoped by a CalibratedMeasurement and one by a
/// MeasurementSubset; within a pair only the starting query changes, so a change to one member
/// usually belongs in its twin as well.
/// </summary>
public class ParticleRepository : IParticleRepository
{
    /// <summary>
    /// Used only by AddRange; every read goes through the query services instead of this context.
    /// </summary>
    private readonly LocalIdsDbContext _dbContext;
    private readonly IWidgetQueryService _widgetQueryService;
    private readonly ISummaryStatsQueryService _summaryStatsQueryService;
    private readonly IBlockadeQueryService _blockadeQueryService;
    private readonly IParticleQueryService _particleQueryService;
    private readonly IMeasurementQueryService _measurementQueryService;
    private readonly IRecordingQueryService _recordingQueryService;
    private readonly ICalibratedMeasurementQueryService _calibratedMeasurementQueryService;
    private readonly IGraphQueryService _graphQueryService;
    private readonly IQueryExpressionService _queryExpressionService;
    private readonly IBlockadeSummaryFactory _particleSummaryFactory;
    private readonly IParticleBlockadeJoinQueryService _particleBlockadeJoinQueryService;

    /// <summary>
    /// Computes the sample concentration of a calibrated measurement from its two source
    /// measurements. It looks up the calibration and sample measurements, fetches each one's
    /// recordings, then runs one blockade query per recording and appends the results to in-memory
    /// lists, so the number of queries grows with the number of recordings. The lists are wrapped
    /// with AsQueryable so the summary stats service receives IQueryable inputs, though further
    /// operators on them run in memory rather than in the database. The argument order, calibration
    /// data before sample data, must match GetSampleConcentration's parameters.
    /// </summary>
    private double _getSampleConcentrationFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement)
    {
        Measurement calibrationMeasurement = _measurementQueryService.GetCalibrationMeasurementFromCalibratedMeasurement(calibratedMeasurement);
        Measurement sampleMeasurement = _measurementQueryService.GetSampleMeasurementFromCalibratedMeasurement(calibratedMeasurement);
        
        var calibrationMeasurementRecordings = _recordingQueryService.GetAllFromMeasurement(calibrationMeasurement);
        var sampleRecordings   = _recordingQueryService.GetAllFromMeasurement(sampleMeasurement);
        
        var sampleBlockades = new List<Blockade>();
        
        foreach (var sampleRecording in sampleRecordings)
        {
            var blockades = _blockadeQueryService.GetAllFromRecording(sampleRecording);
            sampleBlockades.AddRange(blockades);
        }
        var calibrationBlockades = new List<Blockade>();
        
        foreach (var calibrationRecording in calibrationMeasurementRecordings)
        {
            var blockades = _blockadeQueryService.GetAllFromRecording(calibrationRecording);
            calibrationBlockades.AddRange(blockades);
        }
        
        // A measurement with no recordings contributes an empty recording list and an empty
        // blockade list; what that yields is up to GetSampleConcentration.
        return _summaryStatsQueryService.GetSampleConcentration(calibrationMeasurementRecordings, sampleRecordings, calibrationBlockades.AsQueryable(), sampleBlockades.AsQueryable());
    }

    /// <summary>
    /// Created with the repository rather than passed to the constructor; the histogram and scatter
    /// methods both turn their point lists into GraphPoints through it.
    /// </summary>
    private readonly GraphPointsFactory _graphPointsFactory = new();
    
    /// <summary>
    /// Rescales raw histogram bins into the unit chosen in the configuration, keeping each BinStart
    /// and replacing only BinValue. totalParticleCount is the divisor for both the percentage and
    /// concentration units, and totalConcentration_pPerMl defaults to NaN so that a caller asking
    /// for concentration without supplying a total is caught rather than producing NaN bins.
    /// </summary>
    private List<HistogramBin> _transformHistogramBinsUnits(List<HistogramBin> bins, HistogramConfiguration histogramConfiguration, int totalParticleCount, double totalConcentration_pPerMl = double.NaN)
    {
        switch (histogramConfiguration.UnitType)
        {
            case HistogramUnitType.Count:
                // Count is the raw unit, so the same list instance is returned unchanged.
                return bins;
            case HistogramUnitType.Percentage:
                // Example: a bin holding 25 of 200 particles becomes 25 / 200 * 100 = 12.5
                // percent.
                return bins.Select(bin => new HistogramBin(bin.BinStart, bin.BinValue / totalParticleCount * 100)).ToList();
            case HistogramUnitType.Concentration_pPerMl:
                // NaN is the marker for a missing total; the histogram methods pass NaN whenever
                // the unit is not concentration, so reaching here with NaN means the caller
                // skipped the concentration step.
                if (double.IsNaN(totalConcentration_pPerMl))
                {
                    throw new ArgumentException("totalConcentrationOfSubset_pPerMl must be provided when transforming histogram to Concentration_pPerMl");
                }
                // Each bin receives its share of the total concentration: with 25 of 200 particles
                // and a total of 8e9 per mL, the bin becomes 25 / 200 * 8e9 = 1e9 per mL, and all
                // bins together sum to the total when their values add up to the particle count.
                return bins.Select(bin => new HistogramBin(bin.BinStart, bin.BinValue / totalParticleCount * totalConcentration_pPerMl)).ToList();
            default:
                // Reached only for a UnitType value outside the three handled cases.
                throw new ArgumentOutOfRangeException($"Invalid HistogramUnitType {histogramConfiguration.UnitType}");
        }
    }
    

    /// <summary>
    /// Stores each injected service without checking for null, so a missing dependency shows up
    /// only when a method that uses it runs. The histogramQueryService argument is kept as
    /// _widgetQueryService.
    /// </summary>
    public ParticleRepository(LocalIdsDbContext dbContext, 
        IWidgetQueryService histogramQueryService, 
        ISummaryStatsQueryService summaryStatsQueryService, 
        IBlockadeQueryService blockadeQueryService, 
        IParticleQueryService particleQueryService, 
        IMeasurementQueryService measurementQueryService, 
        IRecordingQueryService recordingQueryService, 
        ICalibratedMeasurementQueryService calibratedMeasurementQueryService, 
        IGraphQueryService graphQueryService, 
        IQueryExpressionService queryExpressionService, 
        IBlockadeSummaryFactory particleSummaryFactory, 
        IParticleBlockadeJoinQueryService particleBlockadeJoinQueryService)
    {
        _dbContext = dbContext;
        _widgetQueryService = histogramQueryService;
        _summaryStatsQueryService = summaryStatsQueryService;
        _blockadeQueryService = blockadeQueryService;
        _particleQueryService = particleQueryService;
        _measurementQueryService = measurementQueryService;
        _recordingQueryService = recordingQueryService;
        _calibratedMeasurementQueryService = calibratedMeasurementQueryService;
        _graphQueryService = graphQueryService;
        _queryExpressionService = queryExpressionService;
        _particleSummaryFactory = particleSummaryFactory;
        _particleBlockadeJoinQueryService = particleBlockadeJoinQueryService;
    }

    /// <summary>
    /// Stages the particles on the context's Particle set; they are written to the database only
    /// when the context's pending changes are saved, which this repository never does itself.
    /// </summary>
    public void AddRange(IEnumerable<Particle> particles)
    {
        _dbContext.Particle.AddRange(particles);
    }

    /// <summary>
    /// Returns the query service's result unmaterialised, so callers run the query each time they
    /// enumerate it.
    /// </summary>
    public IEnumerable<Particle> GetAllFromMeasurementSubset(MeasurementSubset measurementSubset)
    {
        return _particleQueryService.GetAllFromMeasurementSubset(measurementSubset);
    }
    
    /// <summary>
    /// Builds histogram points for every particle of a calibrated measurement. The total
    /// concentration is computed only when the unit is concentration, because it costs several
    /// queries; it is the particle concentration times the sample measurement's dilution factor,
    /// giving the undiluted value. Example: 1e9 per mL at dilution 10 gives 1e10 per mL. The bins
    /// use the sample measurement's sampling frequency and are materialised before conversion.
    /// </summary>
    public GraphPoints GetHistogramDataFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement, HistogramConfiguration histogramConfiguration)
    {
        Measurement sampleMeasurement = _measurementQueryService.GetSampleMeasurementFromCalibratedMeasurement(calibratedMeasurement);
        double totalConcentration_pPerMl = histogramConfiguration.UnitType==HistogramUnitType.Concentration_pPerMl 
            ? GetParticleConcentrationFromCalibratedMeasurement(calibratedMeasurement) * sampleMeasurement.DilutionFactor
            : double.NaN;
        
        IQueryable<Particle> particles = _particleQueryService.GetAllFromCalibratedMeasurement(calibratedMeasurement);
        List<HistogramBin> rawHistogramBins = _graphQueryService.GetHistogramQuery(particles, histogramConfiguration, sampleMeasurement.SampleFrequency_Hz).ToList();
        // particles.Count() runs a separate count over the whole particle query, so percentages
        // and shares are relative to all particles, not to the sum of the bin values.
        var transformedHistogramBins = _transformHistogramBinsUnits(rawHistogramBins, histogramConfiguration, particles.Count(), totalConcentration_pPerMl);
        var histogramData = _graphPointsFactory.CreateGraphPoints(transformedHistogramBins);
        return histogramData;
    }

    /// <summary>
    /// Same steps as the calibrated-measurement histogram, but the particles and the concentration
    /// come from the subset; the dilution factor and sampling frequency still come from the sample
    /// measurement of the subset's calibrated measurement.
    /// </summary>
    public GraphPoints GetHistogramDataFromMeasurementSubset(MeasurementSubset measurementSubset, HistogramConfiguration histogramConfiguration)
    {
        CalibratedMeasurement calibratedMeasurement = _calibratedMeasurementQueryService.GetFromMeasurementSubset(measurementSubset);
        Measurement sampleMeasurement = _measurementQueryService.GetSampleMeasurementFromCalibratedMeasurement(calibratedMeasurement);
        double totalConcentration_pPerMl = histogramConfiguration.UnitType==HistogramUnitType.Concentration_pPerMl 
            ? GetParticleConcentrationFromMeasurementSubset(measurementSubset) * sampleMeasurement.DilutionFactor
            : double.NaN;
        
        IQueryable<Particle> particles = _particleQueryService.GetAllFromMeasurementSubset(measurementSubset);
        List<HistogramBin> rawHistogramBins = _graphQueryService.GetHistogramQuery(particles, histogramConfiguration, sampleMeasurement.SampleFrequency_Hz).ToList();
        var transformedHistogramBins = _transformHistogramBinsUnits(rawHistogramBins, histogramConfiguration, particles.Count(), totalConcentration_pPerMl);
        var histogramData = _graphPointsFactory.CreateGraphPoints(transformedHistogramBins);
        return histogramData;
    }

    /// <summary>
    /// Passes the full particle query to the graph service, which decides the bin size; the result
    /// is nullable, and a null is returned to the caller unchanged.
    /// </summary>
    public AutomaticBinSizeEstimate? GetAutomaticHistogramBinSizeFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement, HistogramConfiguration histogramConfiguration)
    {
        IQueryable<Particle> particles = _particleQueryService.GetAllFromCalibratedMeasurement(calibratedMeasurement);
        return _graphQueryService.GetAutomaticHistogramBinSize(particles, histogramConfiguration);
    }

    public AutomaticBinSizeEstimate? GetAutomaticHistogramBinSizeFromMeasurementSubset(MeasurementSubset measurementSubset, HistogramConfiguration histogramConfiguration)
    {
        IQueryable<Particle> particles = _particleQueryService.GetAllFromMeasurementSubset(measurementSubset);
        return _graphQueryService.GetAutomaticHistogramBinSize(particles, histogramConfiguration);
    }

    /// <summary>
    /// Combines the measurement's particles with its sample blockades into scatter points. The
    /// sampling frequency here comes from the calibration measurement, whereas the histogram
    /// methods take it from the sample measurement.
    /// </summary>
    public GraphPoints GetScatterPlotDataFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement, ScatterPlotConfiguration scatterPlotConfiguration)
    {
        IQueryable<Particle> particles = _particleQueryService.GetAllFromCalibratedMeasurement(calibratedMeasurement);
        IQueryable<Blockade> sampleBlockades = _blockadeQueryService.GetAllFromCalibratedMeasurement(calibratedMeasurement);
        Measurement calibrationMeasurement = _measurementQueryService.GetCalibrationMeasurementFromCalibratedMeasurement(calibratedMeasurement);
        var rawScatterPlotPoints = _graphQueryService.GetScatterPlotQuery(particles, sampleBlockades, scatterPlotConfiguration, calibrationMeasurement.SampleFrequency_Hz);
        // ToList runs the scatter query once, before the factory builds the points.
        var scatterPlotData = _graphPointsFactory.CreateGraphPoints(rawScatterPlotPoints.ToList());
        return scatterPlotData;
    }

    /// <summary>
    /// Subset version of the scatter plot: particles and blockades are limited to the subset, but
    /// the calibration measurement, and so its sampling frequency, is found through the subset's
    /// calibrated measurement.
    /// </summary>
    public GraphPoints GetScatterPlotDataFromMeasurementSubset(MeasurementSubset measurementSubset, ScatterPlotConfiguration scatterPlotConfiguration)
    {
        IQueryable<Particle> particles = _particleQueryService.GetAllFromMeasurementSubset(measurementSubset);
        IQueryable<Blockade> sampleBlockades = _blockadeQueryService.GetAllFromMeasurementSubset(measurementSubset);
        CalibratedMeasurement calibratedMeasurement = _calibratedMeasurementQueryService.GetFromMeasurementSubset(measurementSubset);
        Measurement calibrationMeasurement = _measurementQueryService.GetCalibrationMeasurementFromCalibratedMeasurement(calibratedMeasurement);
        var rawScatterPlotPoints = _graphQueryService.GetScatterPlotQuery(particles, sampleBlockades, scatterPlotConfiguration, calibrationMeasurement.SampleFrequency_Hz);
        var scatterPlotData = _graphPointsFactory.CreateGraphPoints(rawScatterPlotPoints.ToList());
        return scatterPlotData;
    }

    /// <summary>
    /// The diameter, zeta, percentile and count methods from here on only choose the particle
    /// query; the statistic itself, and its behaviour on an empty particle set, come from the
    /// summary stats service.
    /// </summary>
    public double GetMeanParticleDiameterFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement)
    {
        IQueryable<Particle> particles = _particleQueryService.GetAllFromCalibratedMeasurement(calibratedMeasurement);
        return _summaryStatsQueryService.GetParticleDiameterMean(particles);
    }

    public double GetMinParticleDiameterFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement)
    {
        IQueryable<Particle> particles = _particleQueryService.GetAllFromCalibratedMeasurement(calibratedMeasurement);
        return _summaryStatsQueryService.GetParticleDiameterMin(particles); 
    }
    
    public double GetMeanParticleDiameterFromMeasurementSubset(MeasurementSubset measurementSubset)
    {
        IQueryable<Particle> particles = _particleQueryService.GetAllFromMeasurementSubset(measurementSubset);
        return _summaryStatsQueryService.GetParticleDiameterMean(particles);
    }

    public double GetMinParticleDiameterFromMeasurementSubset(MeasurementSubset measurementSubset)
    {
        IQueryable<Particle> particles = _particleQueryService.GetAllFromMeasurementSubset(measurementSubset);
        return _summaryStatsQueryService.GetParticleDiameterMin(particles);
    }

    public double GetMaxParticleDiameterFromMeasurementSubset(MeasurementSubset measurementSubset)
    {
        IQueryable<Particle> particles = _particleQueryService.GetAllFromMeasurementSubset(measurementSubset);
        return _summaryStatsQueryService.GetParticleDiameterMax(particles);
    }

    /// <summary>
    /// Scales the sample concentration by the fraction of sample blockades that passed filtering.
    /// Example: a sample concentration of 1e9 per mL with 800 accepted out of 1000 unfiltered
    /// blockades gives 1e9 * 0.8 = 8e8 per mL. The cast to double keeps the division fractional;
    /// with zero unfiltered blockades the division gives infinity, or NaN when both counts are
    /// zero.
    /// </summary>
    public double GetParticleConcentrationFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement)
    {
        double sampleConcentration = _getSampleConcentrationFromCalibratedMeasurement(calibratedMeasurement);
        var sampleBlockades = _blockadeQueryService.GetAllFromCalibratedMeasurement(calibratedMeasurement);
        var unfilteredSampleBlockades = _blockadeQueryService.GetUnfilteredFromCalibratedMeasurement(calibratedMeasurement);
        double acceptedBlockadesToTotalBlockadesFraction = (double) sampleBlockades.Count() / unfilteredSampleBlockades.Count();
        return sampleConcentration * acceptedBlockadesToTotalBlockadesFraction;
    }

    /// <summary>
    /// Same as the calibrated-measurement concentration, but the numerator is the subset's particle
    /// count while the denominator stays the unfiltered blockade count of the whole calibrated
    /// measurement, so the result is the subset's part of the concentration. Example: 150 subset
    /// particles over 1000 unfiltered blockades at 1e9 per mL gives 1.5e8 per mL. Zero unfiltered
    /// blockades gives infinity or NaN as above.
    /// </summary>
    public double GetParticleConcentrationFromMeasurementSubset(MeasurementSubset measurementSubset)
    {
        var calibratedMeasurement = _calibratedMeasurementQueryService.GetFromMeasurementSubset(measurementSubset);
        double sampleConcentration = _getSampleConcentrationFromCalibratedMeasurement(calibratedMeasurement);
        var particles = _particleQueryService.GetAllFromMeasurementSubset(measurementSubset);
        var unfilteredSampleBlockadesForMeasurement = _blockadeQueryService.GetUnfilteredFromCalibratedMeasurement(calibratedMeasurement);
        var fractionParticlesBetweenSpotRange = (double) particles.Count() / unfilteredSampleBlockadesForMeasurement.Count();
        return sampleConcentration * fractionParticlesBetweenSpotRange;
    }

    /// <summary>
    /// Standard deviation of diameter over all particles of the calibrated measurement.
    /// </summary>
    public double GetParticleDiameterSdFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement)
    {
        var particles = _particleQueryService.GetAllFromCalibratedMeasurement(calibratedMeasurement);
        return _summaryStatsQueryService.GetParticleDiamaterStandardDeviation(particles);
    }

    public double GetParticleDiameterSdFromMeasurementSubset(MeasurementSubset measurementSubset)
    {
        var particles = _particleQueryService.GetAllFromMeasurementSubset(measurementSubset);
        return _summaryStatsQueryService.GetParticleDiamaterStandardDeviation(particles);
    }

    /// <summary>
    /// The mode is taken over every particle of the calibrated measurement; the result is an
    /// interval rather than a single value.
    /// </summary>
    public ContinuousModeInterval GetParticleDiameterNMModeFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement, double binSize_nM)
    {
        var particles = _particleQueryService.GetAllFromCalibratedMeasurement(calibratedMeasurement);
        return _summaryStatsQueryService.GetParticleDiameterMode(particles);
    }
    
    public ContinuousModeInterval GetParticleDiameterNMModeFromMeasurementSubset(MeasurementSubset measurementSubset, double binSize_nM)
    {
        var particles = _particleQueryService.GetAllFromMeasurementSubset(measurementSubset);
        return _summaryStatsQueryService.GetParticleDiameterMode(particles);
    }

    /// <summary>
    /// Returns one page of blockade summaries for the calibrated measurement. Its blockades are
    /// joined with their particles, scoped by the calibrated measurement's Id, ordered by the
    /// property expression named in the configuration, then paged by index and size. ToList runs
    /// the paged query once, but the Select that builds summaries is deferred, so each enumeration
    /// of the result calls the factory again.
    /// </summary>
    public IEnumerable<BlockadeSummary> GetBlockadeSummaryFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement, BlockadeSummaryConfiguration blockadeSummaryConfiguration)
    {
        IQueryable<Blockade> blockades = _blockadeQueryService.GetAllFromCalibratedMeasurement(calibratedMeasurement); 
        IQueryable<ParticleBlockadeJoin> particleBlockadeJoins = _particleBlockadeJoinQueryService.GetParticleBlockadeJoinsFromBlockades(blockades, calibratedMeasurement.Id);
        var orderedPropertyExpression = _queryExpressionService.GetParticleBlockadePropertyExpression(blockadeSummaryConfiguration.OrderedProperty);
        var particleBlockadeJoinPage = _particleBlockadeJoinQueryService.GetPageFromParticles(particleBlockadeJoins, blockadeSummaryConfiguration.CurrentPageIndex, blockadeSummaryConfiguration.PageSize, blockadeSummaryConfiguration.OrderAscending, orderedPropertyExpression).ToList();
        return particleBlockadeJoinPage.Select(_particleSummaryFactory.CreateParticleSummary);
    }

    /// <summary>
    /// Subset version of the paged summaries: the blockades are limited to the subset, and the join
    /// is scoped by the subset's CalibratedMeasurementId instead of a looked-up calibrated
    /// measurement.
    /// </summary>
    public IEnumerable<BlockadeSummary> GetBlockadeSummaryFromMeasurementSubset(MeasurementSubset measurementSubset, BlockadeSummaryConfiguration blockadeSummaryConfiguration)
    {
        IQueryable<Blockade> blockades = _blockadeQueryService.GetAllFromMeasurementSubset(measurementSubset);
        IQueryable<ParticleBlockadeJoin> particleBlockadeJoins = _particleBlockadeJoinQueryService.GetParticleBlockadeJoinsFromBlockades(blockades, measurementSubset.CalibratedMeasurementId);
        var orderedPropertyExpression = _queryExpressionService.GetParticleBlockadePropertyExpression(blockadeSummaryConfiguration.OrderedProperty);
        var particleBlockadeJoinPage = _particleBlockadeJoinQueryService.GetPageFromParticles(particleBlockadeJoins, blockadeSummaryConfiguration.CurrentPageIndex, blockadeSummaryConfiguration.PageSize, blockadeSummaryConfiguration.OrderAscending, orderedPropertyExpression).ToList();
        return particleBlockadeJoinPage.Select(_particleSummaryFactory.CreateParticleSummary);
    }

    /// <summary>
    /// Count executes a count against the particle query instead of loading the particles.
    /// </summary>
    public int GetParticleCountFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement)
    {
        return _particleQueryService.GetAllFromCalibratedMeasurement(calibratedMeasurement).Count();
    }

    public int GetParticleCountFromMeasurementSubset(MeasurementSubset measurementSubset)
    {
        return _particleQueryService.GetAllFromMeasurementSubset(measurementSubset).Count();
    }

    /// <summary>
    /// Zeta mean over all particles of the calibrated measurement; the subset versions below use
    /// the same statistic on the subset's particles.
    /// </summary>
    public double GetParticleZetaMeanFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement)
    {
        var particles = _particleQueryService.GetAllFromCalibratedMeasurement(calibratedMeasurement);
        return _summaryStatsQueryService.GetParticleZetaMean(particles);
    }

    public double GetParticleZetaStandardDeviationFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement)
    {
        var particles = _particleQueryService.GetAllFromCalibratedMeasurement(calibratedMeasurement);
        return _summaryStatsQueryService.GetParticleZetaStandardDeviation(particles);
    }

    public double GetParticleZetaMeanFromMeasurementSubset(MeasurementSubset measurementSubset)
    {
        var particles = _particleQueryService.GetAllFromMeasurementSubset(measurementSubset);
        return _summaryStatsQueryService.GetParticleZetaMean(particles);
    }

    public double GetParticleZetaStandardDeviationFromMeasurementSubset(MeasurementSubset measurementSubset)
    {
        var particles = _particleQueryService.GetAllFromMeasurementSubset(measurementSubset);
        return _summaryStatsQueryService.GetParticleZetaStandardDeviation(particles);
    }
    
    /// <summary>
    /// The percentiles returned, and how many, are determined by the summary stats service; this
    /// method only supplies the particle set.
    /// </summary>
    public IEnumerable<double> GetParticleZetaPercentilesFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement)
    {
        var particles = _particleQueryService.GetAllFromCalibratedMeasurement(calibratedMeasurement);
        return _summaryStatsQueryService.GetParticleZetaPercentiles(particles);
    }

    public IEnumerable<double> GetParticleZetaPercentilesFromMeasurementSubset(MeasurementSubset measurementSubset)
    {
        var particles = _particleQueryService.GetAllFromMeasurementSubset(measurementSubset);
        return _summaryStatsQueryService.GetParticleZetaPercentiles(particles);
    }
    
    /// <summary>
    /// Despite the Size name, these percentiles are of particle diameter, matching the diameter
    /// statistics above.
    /// </summary>
    public IEnumerable<double> GetParticleSizePercentilesFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement)
    {
        var particles = _particleQueryService.GetAllFromCalibratedMeasurement(calibratedMeasurement);
        return _summaryStatsQueryService.GetParticleDiameterPercentiles(particles);
    }

    public IEnumerable<double> GetParticleSizePercentilesFromMeasurementSubset(MeasurementSubset measurementSubset)
    {
        var particles = _particleQueryService.GetAllFromMeasurementSubset(measurementSubset);
        return _summaryStatsQueryService.GetParticleDiameterPercentiles(particles);
    }

    /// <summary>
    /// Interquartile range of zeta over the calibrated measurement's particles.
    /// </summary>
    public double GetParticleZetaIqrFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement)
    {
        var particles = _particleQueryService.GetAllFromCalibratedMeasurement(calibratedMeasurement);
        return _summaryStatsQueryService.GetParticleZetaInterquartileRange(particles);
    }

    /// <summary>
    /// Maximum diameter over the calibrated measurement's particles, the counterpart of
    /// GetMaxParticleDiameterFromMeasurementSubset.
    /// </summary>
    public double GetMaxParticleDiameterFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement)
    {
        IQueryable<Particle> particles = _particleQueryService.GetAllFromCalibratedMeasurement(calibratedMeasurement);
        return _summaryStatsQueryService.GetParticleDiameterMax(particles);
    }
}

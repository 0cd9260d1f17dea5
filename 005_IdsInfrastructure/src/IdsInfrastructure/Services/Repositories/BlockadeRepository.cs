/*
 * Answers blockade questions for a recording, a calibrated measurement or a measurement subset by
 * building a scoped blockade query through the blockade query service and passing it to the graph,
 * summary-statistics or aggregate services. Sample frequency comes straight from a recording, but
 * for a calibrated measurement or subset it comes from the calibration measurement, reached
 * through the measurement query service, and for a subset through the calibrated measurement
 * first. Most methods materialize the result before returning, so the database work runs inside
 * the call. The shared database context is used directly only for removal, one
 * calibrated-measurement lookup and the raw SQL inserts; removal only marks rows on the context,
 * while the inserts run against the database at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Other.Widgets;
using WellaRia.Services.Recordings;
using IdsInfrastructure.EF;
using IdsInfrastructure.Services.Repositories.QueryServices;
using IdsInfrastructure.Services.Widget;
using IdsInfrastructure.Services.Widget.Graphing;

namespace IdsInfrastructure.Services.Repositories;

public class BlockadeRepository:IBlockadeRepository
{
    #region Private Fields
    /// <summary>
    /// Used directly in three places: RemoveBlockadesFromRecording, the calibrated-measurement
    /// lookup in GetBlockadeFreqFromMeasurementSubset, and the DirectInsert SQL commands.
    /// </summary>
    private LocalIdsDbContext _dbContext;
    /// <summary>
    /// Builds every scoped blockade query in this class, which the other services then filter,
    /// aggregate or page.
    /// </summary>
    private IBlockadeQueryService _blockadeQueryService;
    private ISummaryStatsQueryService _summaryStatsQueryService;
    private IRecordingQueryService _recordingQueryService;
    private IMeasurementQueryService _measurementQueryService;
    private IQueryExpressionService _queryExpressionService;
    private ICalibratedMeasurementQueryService _calibratedMeasurementQueryService;
    private IAggregateQueryService _aggregateQueryService;
    private IGraphQueryService _graphQueryService;
    private IGraphPointsFactory _graphPointsFactory;
    private IBlockadeSummaryFactory _blockadeSummaryFactory;
    #endregion

    #region Constructor
    /// <summary>
    /// Stores each injected dependency as given, with no null checks; all eleven are needed by at
    /// least one public method.
    /// </summary>
    public BlockadeRepository(LocalIdsDbContext dbContext, IBlockadeQueryService blockadeQueryService, ISummaryStatsQueryService summaryStatsQueryService, IRecordingQueryService recordingQueryService, IMeasurementQueryService measurementQueryService, IQueryExpressionService queryExpressionService, ICalibratedMeasurementQueryService calibratedMeasurementQueryService, IAggregateQueryService aggregateQueryService, IGraphQueryService graphQueryService, IGraphPointsFactory graphPointsFactory, IBlockadeSummaryFactory blockadeSummaryFactory)
    {
        _dbContext = dbContext;
        _blockadeQueryService = blockadeQueryService;
        _summaryStatsQueryService = summaryStatsQueryService;
        _recordingQueryService = recordingQueryService;
        _measurementQueryService = measurementQueryService;
        _queryExpressionService = queryExpressionService;
        _calibratedMeasurementQueryService = calibratedMeasurementQueryService;
        _aggregateQueryService = aggregateQueryService;
        _graphQueryService = graphQueryService;
        _graphPointsFactory = graphPointsFactory;
        _blockadeSummaryFactory = blockadeSummaryFactory;
    }
    #endregion
    
    #region Private Methods
    /// <summary>
    /// Transforms bin values from blockade counts into the unit type of the histogram configuration.
    /// </summary>
    /// <exception cref="ArgumentException"></exception>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    private List<HistogramBin> _transformHistogramBinsUnits(List<HistogramBin> bins, HistogramConfiguration histogramConfiguration, int totalParticleCount)
    {
        // Count returns the same list instance unchanged. Percentage divides each bin by the total
        // blockade count passed in, so with 200 blockades a bin of 50 becomes 50 / 200 * 100 = 25.
        // Concentration throws ArgumentException, and any other enum value throws
        // ArgumentOutOfRangeException.
        switch (histogramConfiguration.UnitType)
        {
            case HistogramUnitType.Count:
                return bins;
            case HistogramUnitType.Percentage:
                return bins.Select(bin => new HistogramBin(bin.BinStart, bin.BinValue / totalParticleCount * 100)).ToList();
            case HistogramUnitType.Concentration_pPerMl:
                throw new ArgumentException("Not supported");
            default:
                throw new ArgumentOutOfRangeException($"Invalid HistogramUnitType {histogramConfiguration.UnitType}");
        }
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Single throws if the id matches no blockade or more than one, so callers get an exception
    /// rather than null for a missing id.
    /// </summary>
    public Blockade Get(object id) => _blockadeQueryService.GetBlockadeById(id).Single();

    /// <summary>
    /// ToList runs the query now, so the returned list does not depend on the context staying open.
    /// </summary>
    public List<Blockade> GetAllFromRecording(Recording recording) => _blockadeQueryService.GetAllFromRecording(recording).ToList();

    public void RemoveBlockadesFromRecording(Recording recording)
    {
        // The query is not run here; RemoveRange enumerates it to find the entities to mark.
        var blockadeQuery = _blockadeQueryService.GetAllFromRecording(recording);
        
        // RemoveRange only marks the blockades as Deleted in the change tracker; nothing in this
        // method saves changes, so the rows stay until the caller saves the context.
        _dbContext.Blockade.RemoveRange(blockadeQuery);
    }

    /// <summary>
    /// Declared as IEnumerable but materialized with ToList, so the subset query runs during this
    /// call.
    /// </summary>
    public IEnumerable<Blockade> GetAllFromMeasurementSubset(MeasurementSubset subset) => _blockadeQueryService.GetAllFromMeasurementSubset(subset).ToList();

    public IEnumerable<Blockade> GetPageFromRecording(Recording recording, int pageIndex, int pageSize, Expression<Func<Blockade, double>> orderByExpression)
    {
        var blockadeQuery = _blockadeQueryService.GetAllFromRecording(recording);
        // The final argument is always true, so this page is always ordered ascending by the given
        // expression. BlockadeSummaryConfiguration callers can choose the direction instead.
        return _blockadeQueryService.GetPageFromBlockades(blockadeQuery,pageIndex, pageSize, orderByExpression, true).ToList();
    }

    /// <summary>
    /// Orders by Id cast to long, highest first, so the most recent blockade is the one with the
    /// largest id. Returns null when no blockades exist.
    /// </summary>
    public Blockade? GetLatestBlockade() => _blockadeQueryService.GetAll().OrderByDescending(b => (long)b.Id).FirstOrDefault();

    public GraphPoints GetHistogramDataFromRecording(Recording recording,
        HistogramConfiguration histogramConfiguration)
    {
        // This query is run twice: once to build the bins and once for Count, which supplies the
        // percentage denominator.
        var blockadeQuery = _blockadeQueryService.GetAllFromRecording(recording);
        var bins = _graphQueryService.GetHistogramQuery(blockadeQuery, histogramConfiguration, recording.SampleFrequency_Hz).ToList();
        // The denominator is the number of blockades in the recording, not the sum of the bin
        // values. So if the histogram leaves some blockades out of its bins, the percentages do
        // not add up to 100.
        var transformedBins = _transformHistogramBinsUnits(bins,histogramConfiguration, blockadeQuery.Count());
        return _graphPointsFactory.CreateGraphPoints(transformedBins);
    }
    
    public GraphPoints GetHistogramDataFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement, HistogramConfiguration histogramConfiguration)
    {
        // A calibrated measurement's sample frequency comes from its calibration measurement, not
        // from its own recordings.
        var calibrationMeasurement = _measurementQueryService.GetCalibrationMeasurementFromCalibratedMeasurement(calibratedMeasurement);
        var blockadeQuery = _blockadeQueryService.GetAllFromCalibratedMeasurement(calibratedMeasurement);
        var bins = _graphQueryService.GetHistogramQuery(blockadeQuery, histogramConfiguration, calibrationMeasurement.SampleFrequency_Hz).ToList();
        var transformedBins = _transformHistogramBinsUnits(bins,histogramConfiguration, blockadeQuery.Count());
        return _graphPointsFactory.CreateGraphPoints(transformedBins);
    }
    
    public GraphPoints GetHistogramDataFromMeasurementSubset(MeasurementSubset measurementSubset, HistogramConfiguration histogramConfiguration)
    {
        // A subset has no direct path to a sample frequency: it goes subset, then calibrated
        // measurement, then calibration measurement.
        var calibratedMeasurement = _calibratedMeasurementQueryService.GetFromMeasurementSubset(measurementSubset);
        var calibrationMeasurement = _measurementQueryService.GetCalibrationMeasurementFromCalibratedMeasurement(calibratedMeasurement);
        var blockadeQuery = _blockadeQueryService.GetAllFromMeasurementSubset(measurementSubset);
        var bins = _graphQueryService.GetHistogramQuery(blockadeQuery,histogramConfiguration,calibrationMeasurement.SampleFrequency_Hz);
        // Bins are materialized here with ToList, unlike the other two histogram methods, which
        // materialize on the line that builds them. The percentage denominator is the subset's
        // blockade count.
        var transformedBins = _transformHistogramBinsUnits(bins.ToList(),histogramConfiguration, blockadeQuery.Count());
        return _graphPointsFactory.CreateGraphPoints(transformedBins);
    }

    /// <summary>
    /// The return type is nullable, so the graph service can give back no estimate; callers must
    /// handle null.
    /// </summary>
    public AutomaticBinSizeEstimate? GetAutomaticHistogramBinSizeFromRecording(Recording recording,
        HistogramConfiguration histogramConfiguration)
    {
        var blockadeQuery = _blockadeQueryService.GetAllFromRecording(recording);
        return _graphQueryService.GetAutomaticHistogramBinSize(blockadeQuery, histogramConfiguration, recording.SampleFrequency_Hz);
    }

    public AutomaticBinSizeEstimate? GetAutomaticHistogramBinSizeFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement, HistogramConfiguration histogramConfiguration)
    {
        // Same frequency source as GetHistogramDataFromCalibratedMeasurement, so an estimate and
        // the histogram it sizes share one time scale.
        var calibrationMeasurement = _measurementQueryService.GetCalibrationMeasurementFromCalibratedMeasurement(calibratedMeasurement);
        var blockadeQuery = _blockadeQueryService.GetAllFromCalibratedMeasurement(calibratedMeasurement);
        return _graphQueryService.GetAutomaticHistogramBinSize(blockadeQuery, histogramConfiguration, calibrationMeasurement.SampleFrequency_Hz);
    }

    public AutomaticBinSizeEstimate? GetAutomaticHistogramBinSizeFromMeasurementSubset(
        MeasurementSubset measurementSubset, HistogramConfiguration histogramConfiguration)
    {
        // Same subset-to-calibration-measurement route as GetHistogramDataFromMeasurementSubset.
        var calibratedMeasurement = _calibratedMeasurementQueryService.GetFromMeasurementSubset(measurementSubset);
        var calibrationMeasurement = _measurementQueryService.GetCalibrationMeasurementFromCalibratedMeasurement(calibratedMeasurement);
        var blockadeQuery = _blockadeQueryService.GetAllFromMeasurementSubset(measurementSubset);
        return _graphQueryService.GetAutomaticHistogramBinSize(blockadeQuery, histogramConfiguration, calibrationMeasurement.SampleFrequency_Hz);
    }

    public GraphPoints GetScatterPlotDataFromRecording(Recording recording, ScatterPlotConfiguration scatterPlotConfiguration)
    {
        var blockadeQuery = _blockadeQueryService.GetAllFromRecording(recording);
        // Scatter points are passed to the same points factory as histogram bins, with no unit
        // transformation.
        var scatterPlotPoints =
            _graphQueryService.GetScatterPlotQuery(blockadeQuery, scatterPlotConfiguration, recording.SampleFrequency_Hz).ToList();
        return _graphPointsFactory.CreateGraphPoints(scatterPlotPoints);
    }
    
    public GraphPoints GetScatterPlotDataFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement,
        ScatterPlotConfiguration scatterPlotConfiguration)
    {
        var blockadeQuery = _blockadeQueryService.GetAllFromCalibratedMeasurement(calibratedMeasurement);
        // The order of these two calls does not matter; neither query is run until
        // GetScatterPlotQuery's result is listed.
        var measurement = _measurementQueryService.GetCalibrationMeasurementFromCalibratedMeasurement(calibratedMeasurement);
        var scatterPlotPoints =
            _graphQueryService.GetScatterPlotQuery(blockadeQuery, scatterPlotConfiguration, measurement.SampleFrequency_Hz).ToList();
        return _graphPointsFactory.CreateGraphPoints(scatterPlotPoints);
    }
    
    public GraphPoints GetScatterPlotDataFromMeasurementSubset(MeasurementSubset measurementSubset, ScatterPlotConfiguration scatterPlotConfiguration)
    {
        var blockadeQuery = _blockadeQueryService.GetAllFromMeasurementSubset(measurementSubset);
        // Follows the same subset-to-calibration-measurement route as the histogram and bin-size
        // methods for subsets.
        var calibratedMeasurement = _calibratedMeasurementQueryService.GetFromMeasurementSubset(measurementSubset);
        var measurement = _measurementQueryService.GetCalibrationMeasurementFromCalibratedMeasurement(calibratedMeasurement);
        var scatterPlotPoints =
            _graphQueryService.GetScatterPlotQuery(blockadeQuery, scatterPlotConfiguration, measurement.SampleFrequency_Hz).ToList();
        return _graphPointsFactory.CreateGraphPoints(scatterPlotPoints);
    }

    public IEnumerable<BlockadeSummary> GetBlockadeSummariesFromRecording(Recording recording,
        BlockadeSummaryConfiguration blockadeSummaryConfiguration)
    {
        var blockadeQuery = _blockadeQueryService.GetAllFromRecording(recording);
        //Get Enumerable Blockades because a constructed Expression "x" from below will throw an exception rather than return a null value if we have a null blockade in the GetPageFromBlockades method
        var orderByExpression = _queryExpressionService.GetBlockadePropertyExpression(blockadeSummaryConfiguration.OrderedProperty, recording.SampleFrequency_Hz);
        // Paging, ordering and direction all come from the configuration. ToList runs the page
        // query first, so the factory works on objects in memory. The Select is lazy, so summaries
        // are only created when the caller enumerates the result. Each summary gets the
        // recording's frequency and a one-element collection holding that recording.
        return _blockadeQueryService.GetPageFromBlockades(blockadeQuery, blockadeSummaryConfiguration.CurrentPageIndex, blockadeSummaryConfiguration.PageSize, orderByExpression, blockadeSummaryConfiguration.OrderAscending).ToList()
            .Select(b => _blockadeSummaryFactory.CreateBlockadeSummary(b, recording.SampleFrequency_Hz, [recording]));
    }

    public double GetRSquareOfBlockadeRateVsPressureFromMeasurement(Measurement parentMeasurement)
    {
        // Recordings are counted up to twice and then listed, so the recording query can run three
        // times.
        var recordings = _recordingQueryService.GetAllFromMeasurement(parentMeasurement);

        // No recordings gives NaN, and a single recording gives 1. In both cases the aggregate
        // service is not called.
        if (recordings.Count() == 0)
        {
            return double.NaN;
        }
        if (recordings.Count() == 1)
        {
            return 1;
        }
        
        // Each recording's rate is worked out with its own blockade query, restricted to blockades
        // in both that recording and the parent measurement. ToList keeps the Select in memory,
        // and AsQueryable lets GetRSquare take expression selectors.
        var blockadeRatesVsPressures = recordings.ToList().Select(r =>
            new
            {
                Pressure_Pa = r.RecordingPressure,
                BlockadeRate = _summaryStatsQueryService.GetBlockadeFrequency_BlockadesPerSecond(_blockadeQueryService.GetAllFromRecordingInMeasurement(r, parentMeasurement),r.SampleFrequency_Hz)
            }).AsQueryable();
            
        // The first selector (pressure) is the x value and the second (blockade rate) is the y
        // value.
        var rSquareOfInterest = _aggregateQueryService.GetRSquare(blockadeRatesVsPressures, 
                                                                                            bp => bp.Pressure_Pa, 
                                                                                            bp => bp.BlockadeRate);
        return rSquareOfInterest;
    }

    public double GetRSquareOfBlockadeRateVsPressureFromRecordings(IEnumerable<Recording> recordings)
    {
        // recordings is enumerated separately for each Count and again for ToList. A lazy sequence
        // is evaluated each time.
        if (recordings.Count() == 0)
        {
            return double.NaN;
        }
        if (recordings.Count() == 1)
        {
            return 1;
        }
        
        // Unlike the measurement variant, each rate uses every blockade in the recording, not only
        // those in a given measurement.
        var blockadeRatesVsPressures = recordings.ToList().Select(r =>
            new
            {
                Pressure_Pa = r.RecordingPressure,
                BlockadeRate = _summaryStatsQueryService.GetBlockadeFrequency_BlockadesPerSecond(_blockadeQueryService.GetAllFromRecording(r),r.SampleFrequency_Hz)
            }).AsQueryable();
            
        var rSquareOfInterest = _aggregateQueryService.GetRSquare(blockadeRatesVsPressures, 
                                                                                            bp => bp.Pressure_Pa, 
                                                                                            bp => bp.BlockadeRate);
        return rSquareOfInterest;
    }

    public double GetGradientOfBlockadeRateVsPressureFromRecordings(IEnumerable<Recording> recordings)
    {
        // The projection is lazy until something enumerates it below, so the rates are computed
        // only once a branch needs them.
        var blockadeRatesVsPressures = recordings.ToList().Select(r =>
            new
            {
                Pressure_Pa = r.RecordingPressure,
                BlockadeRate = _summaryStatsQueryService.GetBlockadeFrequency_BlockadesPerSecond(_blockadeQueryService.GetAllFromRecording(r),r.SampleFrequency_Hz)
            }).AsQueryable();
        // There is no separate branch for zero recordings; an empty sequence goes to
        // GetLineOfBestFitGradient.
        if (recordings.Count() == 1)
        {
            // With one recording the gradient is the rate divided by the pressure, a line through
            // the origin. For example, 10 blockades per second at 2000 Pa gives 0.005. A zero
            // pressure here divides by zero in double arithmetic.
            var gradient = blockadeRatesVsPressures.Select(brvp => (brvp.BlockadeRate / brvp.Pressure_Pa)).Single();
            return gradient;
        }
        
        // Pressure is the x value and blockade rate the y value, so the result is blockade rate
        // per pascal.
        var gradientOfInterest = _aggregateQueryService.GetLineOfBestFitGradient(blockadeRatesVsPressures, 
            brvp => brvp.Pressure_Pa, 
            brvp => brvp.BlockadeRate);

        return gradientOfInterest;
    }

    public double GetRSquareOfParticleSpeedVsVoltageAtPorePositionFromMeasurement(Measurement measurement,double porePosition)
    {
        // Same empty and single-recording shortcuts as the blockade-rate R-square methods: NaN for
        // none and 1 for one.
        var recordings = _recordingQueryService.GetAllFromMeasurement(measurement);

        if (recordings.Count() == 0)
        {
            return double.NaN;
        }
        if (recordings.Count() == 1)
        {
            return 1;
        }
        
        // Each recording's bias is paired with the mean particle speed at porePosition. That speed
        // uses only the recording's blockades that are also in this measurement.
        var particleSpeedsVsVoltages = recordings.ToList().Select(r =>
            new
            {
                Voltage_mV = r.RecordingBias,
                ParticleSpeed_inverseMs = _summaryStatsQueryService.GetMeanParticleSpeedAtPorePosition_inverseMs(_blockadeQueryService.GetAllFromRecordingInMeasurement(r, measurement), porePosition)
            }).AsQueryable();
            
        // Voltage is the x value and particle speed the y value.
        var rSquareOfInterest = _aggregateQueryService.GetRSquare(particleSpeedsVsVoltages, 
            ps => ps.Voltage_mV, 
            ps => ps.ParticleSpeed_inverseMs);
        return rSquareOfInterest;
    }

    public double GetRSquareOfParticleSpeedVsVoltageAtPorePositionFromRecordings(IEnumerable<Recording> recordings,double porePosition)
    {
        if (recordings.Count() == 0)
        {
            return double.NaN;
        }
        if (recordings.Count() == 1)
        {
            return 1;
        }
        
        // Each speed here uses all blockades of the recording, with no measurement restriction.
        var particleSpeedsVsVoltages = recordings.ToList().Select(r =>
            new
            {
                Voltage_mV = r.RecordingBias,
                ParticleSpeed_inverseMs = _summaryStatsQueryService.GetMeanParticleSpeedAtPorePosition_inverseMs(_blockadeQueryService.GetAllFromRecording(r), porePosition)
            }).AsQueryable();
            
        var rSquareOfInterest = _aggregateQueryService.GetRSquare(particleSpeedsVsVoltages, 
            ps => ps.Voltage_mV, 
            ps => ps.ParticleSpeed_inverseMs);
        return rSquareOfInterest;
    }

    public double GetBlockadeFreqFromRecording(Recording recording)
    {
        var blockadeQuery = _blockadeQueryService.GetAllFromRecording(recording);
        // The frequency converts sample-index spans into seconds for the per-second rate.
        var samplingFrequency = recording.SampleFrequency_Hz;
        return _summaryStatsQueryService.GetBlockadeFrequency_BlockadesPerSecond(blockadeQuery, samplingFrequency);
    }

    public double GetBlockadeFreqFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement)
    {
        var blockadeQuery = _blockadeQueryService.GetAllFromCalibratedMeasurement(calibratedMeasurement);
        // Takes the frequency of the first sample recording; First throws if the calibrated
        // measurement has no sample recordings.
        var samplingFrequency = _recordingQueryService.GetAllSampleRecordingsFromCalibratedMeasurement(calibratedMeasurement).First().SampleFrequency_Hz;
        return _summaryStatsQueryService.GetBlockadeFrequency_BlockadesPerSecond(blockadeQuery, samplingFrequency);
    }

    public double GetBlockadeFreqFromMeasurementSubset(MeasurementSubset subset)
    {
        // Looks the calibrated measurement up by the subset's foreign key directly on the context;
        // First throws if there is no match.
        var calibratedMeasurement = _dbContext.CalibratedMeasurement.First(cm => cm.Id == subset.CalibratedMeasurementId);
        var blockadeQuery = _blockadeQueryService.GetAllFromMeasurementSubset(subset);
        var parentMeasurement = _measurementQueryService.GetCalibrationMeasurementFromCalibratedMeasurement(calibratedMeasurement);
        // The frequency comes from the first recording of the calibration measurement, and First
        // throws when there is none. This is a different source from
        // GetBlockadeFreqFromCalibratedMeasurement, which uses sample recordings.
        var samplingFrequency = _recordingQueryService.GetAllFromMeasurement(parentMeasurement).First().SampleFrequency_Hz;
        return _summaryStatsQueryService.GetBlockadeFrequency_BlockadesPerSecond(blockadeQuery, samplingFrequency);
    }

    public double GetBlockadeMagnitudeSdFromRecording(Recording recording)
    {
        var blockadeQuery = _blockadeQueryService.GetAllFromRecording(recording);
        // Magnitude statistics need no sample frequency, unlike the duration statistics below.
        return _summaryStatsQueryService.GetBlockadeMagnitudeStandardDeviation_nA(blockadeQuery);
    }
    
    public double GetBlockadeMagnitudeMeanFromRecording(Recording recording)
    {
        var blockadeQuery = _blockadeQueryService.GetAllFromRecording(recording);
        return _summaryStatsQueryService.GetBlockadeMagnitudeMean_nA(blockadeQuery);
    }
    
    public double GetBlockadeDurationMsSdFromRecording(Recording recording)
    {
        var blockadeQuery = _blockadeQueryService.GetAllFromRecording(recording);
        // Durations are stored as sample indices, so the frequency is passed in to turn them into
        // milliseconds.
        return _summaryStatsQueryService.GetBlockadeDurationStandardDeviation(blockadeQuery, recording.SampleFrequency_Hz);
    }
    
    public double GetBlockadeDurationMsMeanFromRecording(Recording recording)
    {
        var blockadeQuery = _blockadeQueryService.GetAllFromRecording(recording);
        return _summaryStatsQueryService.GetBlockadeDurationMean(blockadeQuery,recording.SampleFrequency_Hz);
    }

    /// <summary>
    /// Counts run as database queries; nothing is loaded.
    /// </summary>
    public int GetBlockadeCountFromRecording(Recording recording) => _blockadeQueryService.GetAllFromRecording(recording).Count();
    /// <summary>
    /// Restricted to blockades belonging to both the recording and the measurement.
    /// </summary>
    public int GetUnfilteredBlockadeCountFromRecordingInMeasurement(Recording recording, Measurement measurement) => _blockadeQueryService.GetAllFromRecordingInMeasurement(recording, measurement).Count();

    public int GetBlockadeCountFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement) => _blockadeQueryService.GetAllFromCalibratedMeasurement(calibratedMeasurement).Count();

    /// <summary>
    /// Uses a separate unfiltered query, so this can differ from
    /// GetBlockadeCountFromCalibratedMeasurement for the same calibrated measurement.
    /// </summary>
    public int GetUnfilteredBlockadeCountFromCalibratedMeasurement(CalibratedMeasurement calibratedMeasurement) =>
        _blockadeQueryService.GetUnfilteredFromCalibratedMeasurement(calibratedMeasurement).Count();

    public ContinuousModeInterval GetBlockadeMagnitudeModeNAFromRecording(Recording recording)
    {
        var blockadeQuery = _blockadeQueryService.GetAllFromRecording(recording);
        // Returns an interval rather than a single value, as the mode is taken over continuous
        // magnitudes.
        return _summaryStatsQueryService.GetBlockadeMagnitudeMode(blockadeQuery);
    }
    
    public ContinuousModeInterval GetBlockadeDurationMsModeFromRecording(Recording recording)
    {
        var blockadeQuery = _blockadeQueryService.GetAllFromRecording(recording);
        return _summaryStatsQueryService.GetBlockadeDurationMode(blockadeQuery, recording.SampleFrequency_Hz);
    }
    
    public double GetMeanCubeRootDiOverIFromRecording(Recording recording)
    {
        var blockadeQuery = _blockadeQueryService.GetAllFromRecording(recording);
        // The calculation is done inside the summary-statistics service; this method only scopes
        // it to the recording.
        return _summaryStatsQueryService.GetMeanCubeRootDiOverI(blockadeQuery);
    }
    
    public double GetMeanRMSNoiseAccrossBlockadesInRecording(Recording recording)
    {
        var blockadeQuery = _blockadeQueryService.GetAllFromRecording(recording);
        // Averages the per-blockade noise over every blockade in the recording.
        return _summaryStatsQueryService.GetMeanRmsNoise(blockadeQuery);
    }

    public Tuple<double, double>[] GetMeanParticleSpeedsFromZetaCalibrationRecording_inverseMsOverPorePosition(Recording zetaCalibrationRecording)
    {
        // Six statistics are each computed with a separate query over the same blockade set. All
        // six must be computed before any blockade is selected, since the selection depends on
        // them.
        var blockadeQuery = _blockadeQueryService.GetAllFromRecording(zetaCalibrationRecording);
        var magnitudeMedian = _summaryStatsQueryService.GetBlockadeMagnitudeMedian_nA(blockadeQuery);
        var noiseMedian = _summaryStatsQueryService.GetBlockadeNoiseMedian_nA(blockadeQuery);
        var durationMedian = _summaryStatsQueryService.GetBlockadeFwqmMedian_ms(blockadeQuery);
        var magnitudeSd = _summaryStatsQueryService.GetBlockadeMagnitudeStandardDeviation_nA(blockadeQuery);
        var noiseSd = _summaryStatsQueryService.GetBlockadeNoiseStandardDeviation_nA(blockadeQuery);
        var durationSd = _summaryStatsQueryService.GetBlockadeFwqmStandardDeviation_ms(blockadeQuery);
        // The medians and standard deviations of magnitude, noise and FWQM duration are passed
        // together, so the selection is judged against the whole recording's spread.
        var blockadesToUse =
            _blockadeQueryService.GetValidZetaCalibrationBlockades(blockadeQuery, magnitudeMedian, noiseMedian,
                durationMedian, magnitudeSd, noiseSd, durationSd);

        // Only the selected blockades contribute. Each tuple pairs a value with a pore position,
        // and ToArray materializes them in the order the service returns.
        return _summaryStatsQueryService.GetMeanFullWidthNthMaximumInverses_inverseMsOverPorePosition(blockadesToUse).ToArray();
    }

    public double GetMeanFwhmInverseFromRecording(Recording recording)
    {
        var blockadeQuery = _blockadeQueryService.GetAllFromRecording(recording);
        // Fixes the pore position at 0.5, so this is the particle-speed calculation applied to the
        // full-width-half-maximum inverse.
        return _summaryStatsQueryService.GetMeanParticleSpeedAtPorePosition_inverseMs((blockadeQuery), 0.5);
    }

    public double GetMeanFwhmFromRecording(Recording recording)
    {
        var blockadeQuery = _blockadeQueryService.GetAllFromRecording(recording);
        // Returns the mean FWHM in milliseconds, not its inverse like
        // GetMeanFwhmInverseFromRecording.
        return _summaryStatsQueryService.GetBlockadeFwhmMean_ms(blockadeQuery);
    }
    
    public double GetStandardDeviationFwhmFromRecording(Recording recording)
    {
        var blockadeQuery = _blockadeQueryService.GetAllFromRecording(recording);
        return _summaryStatsQueryService.GetBlockadeFwhmStandardDeviation_ms(blockadeQuery);
    }

    public ContinuousModeInterval GetBlockadeFwhmModeFromRecording(Recording recording)
    {
        var blockadeQuery = _blockadeQueryService.GetAllFromRecording(recording);
        // Same mode-interval form as the magnitude and duration modes.
        return _summaryStatsQueryService.GetBlockadeFwhmMode(blockadeQuery);
    }

    #endregion

    #region DirectInsert
    
    /// <summary>
    /// Each row is a separate command run against the database at once, bypassing the change
    /// tracker. So the blockades are not tracked afterwards, and SaveChanges has no effect on them.
    /// Each blockade row is inserted before its duration rows, which carry its BlockadeId.
    /// </summary>
    public void DirectInsert(IEnumerable<Blockade> blockades)
    {
        foreach (var blockade in blockades)
        {
            // ExecuteSql with a FormattableString sends each interpolated value as a database
            // parameter rather than splicing it into the SQL text.
            _dbContext.Database.ExecuteSql(_createInsertBlockadeCommand(blockade));
            foreach (var item in blockade.Durations)
            {
                // One command per duration item, so a blockade with n durations costs n + 1 round
                // trips.
                _dbContext.Database.ExecuteSql(_createInsertFwnmDurationCommand(item));
            }
        }
    }

    /// <summary>
    /// The explicit Id is written, so the database does not assign one; a duplicate id fails that
    /// insert.
    /// </summary>
    private FormattableString _createInsertBlockadeCommand(Blockade blockade) =>
        $"INSERT INTO Blockade (Id,RecordingId,BaselineSignal,AverageNoiseSignal,BlockadeMagnitude,BlockadeStartIndex,BlockadeEndIndex) VALUES ({blockade.Id},{blockade.RecordingId},{blockade.BaselineSignal},{blockade.AverageNoiseSignal},{blockade.BlockadeMagnitude},{blockade.BlockadeStartIndex},{blockade.BlockadeEndIndex})";

    /// <summary>
    /// The BlockadeId comes from the duration item itself, not from the blockade it was listed
    /// under.
    /// </summary>
    private FormattableString _createInsertFwnmDurationCommand(FullWidthNthMaximumItem fwnm) =>
        $"INSERT INTO FullWidthNthMaximumItem (BlockadeId,BlockadeMagnitudeProportion,StartTime_Seconds,Duration_Seconds,TrailingDuration_Seconds) VALUES ({fwnm.BlockadeId},{fwnm.BlockadeMagnitudeProportion},{fwnm.StartTime_Seconds},{fwnm.Duration_Seconds},{fwnm.TrailingDuration_Seconds})";

    #endregion
}

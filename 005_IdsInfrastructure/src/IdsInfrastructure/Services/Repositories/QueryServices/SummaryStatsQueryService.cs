/*
 * Computes summary statistics over blockade, particle and recording queries, mostly by handing a
 * selector expression to the injected aggregate service for a mean, median, standard deviation,
 * mode, percentile, min, max or regression gradient. Width-based blockade statistics take their
 * selectors from the injected query expression service instead of inline lambdas. Sample
 * concentration chains regressions: blockade count against time gives a rate per recording, then
 * rate against pressure gives one gradient for calibration and one for sample. The two services
 * are set in the constructor and read by every method; no other state is kept between calls.
 */
using WellaRia.DomainEvents.Recordings;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Other.Widgets;

namespace IdsInfrastructure.Services.Repositories.QueryServices;

public class SummaryStatsQueryService : ISummaryStatsQueryService
{
    public SummaryStatsQueryService(
        IAggregateQueryService aggregateQueryService,
        IQueryExpressionService queryExpressionService
    )
    {
        _aggregateQueryService = aggregateQueryService;
        _queryExpressionService = queryExpressionService;
    }

    /// <summary>
    /// Blockades are ordered by start index before materialising so that the position i matches
    /// each blockade's place in time. The first selector gives the start time in seconds and the
    /// second the running count, so the gradient relates count to time. For example, indices 0, 999
    /// and 1999 at 1000 Hz give times 0.001, 1.0 and 2.0 against counts 1, 2 and 3, a gradient near
    /// one per second.
    /// </summary>
    public double GetBlockadeFrequency_BlockadesPerSecond(IQueryable<Blockade> blockades, double sampleFrequency_Hz)
    {
        //  This is necessary as the slope of a linar regression expressed in LINQ fails with int and double type mixes and the conversion will not translate with integers.

        var materialised_Blockades = blockades
            .OrderBy(b => (long)b.BlockadeStartIndex)
            .ToList();

        return _aggregateQueryService.GetLineOfBestFitGradient(
            materialised_Blockades,
            (b, i) => ((long)b.BlockadeStartIndex + 1) / sampleFrequency_Hz,
            (b, i) => i + 1);
    }

    public double GetSampleConcentration(
        IQueryable<Recording> calibrationRecordings,
        IQueryable<Recording> sampleRecordings,
        IQueryable<Blockade> calibrationBlockades,
        IQueryable<Blockade> sampleBlockades)
    {
        //  This workaround is necessary as the slope of a linear regression expressed in LINQ fails with int and double type mixes and the conversion will not translate with integers.
        calibrationRecordings = calibrationRecordings.ToList().AsQueryable();
        sampleRecordings = sampleRecordings.ToList().AsQueryable();
        calibrationBlockades = calibrationBlockades.ToList().AsQueryable();
        sampleBlockades = sampleBlockades.ToList().AsQueryable();

        // Sample frequency, raw concentration and dilution factor come only from the first
        // calibration recording and are applied to sample recordings too; First throws if there
        // are no calibration recordings.
        var sampleFrequency_Hz = (double)calibrationRecordings.First().SampleFrequency_Hz;
        var calibrationRawConcentration_pPerMl = (double)calibrationRecordings.First().CalibrationRawConcentration_pPerMl;
        var dilutionFactor = calibrationRecordings.First().DilutionFactor;

        // Union drops items the default equality comparer treats as equal, so a recording or
        // blockade passed in both lists is counted once.
        var allRecordings = calibrationRecordings.Union(sampleRecordings);
        // The ordering carries through the per-recording Where below, which keeps order, so each
        // recording's running count i rises with start time.
        var allBlockades = calibrationBlockades.Union(sampleBlockades).OrderBy(b => (long)b.BlockadeStartIndex);

        // Each recording's blockade rate is fitted in parallel, and result order does not matter
        // to the later regressions. The query is deferred, so each of the two ToList calls below
        // runs it again and refits every recording.
        var pressureFrequencies = allRecordings.AsParallel().Select(r => new
        {
            RecordingType = r.RecordingType,
            Pressure_Pa = r.RecordingPressure,
            BlockadeFrequency_Hz = _aggregateQueryService.GetLineOfBestFitGradient(
                allBlockades.Where(b => b.RecordingId == r.Id),
                (b, i) => ((long)b.BlockadeStartIndex + 1) / sampleFrequency_Hz,
                (b, i) => i + 1)
        });

        var calibrationPressureFrequencies = pressureFrequencies.Where(p => p.RecordingType == RecordingType.Calibration).ToList();
        var samplePressureFrequencies = pressureFrequencies.Where(p => p.RecordingType == RecordingType.Sample).ToList();

        // With a single calibration recording an origin point (zero pressure, zero frequency) is
        // added so the fit has two points. For example, one recording at 800 Pa and 40 Hz plus the
        // origin gives a gradient of 0.05 Hz per Pa. Lists with zero or several points are left as
        // they are. The literal values must keep the projection's property types, or the anonymous
        // type would differ and Add would not compile.
        if (calibrationPressureFrequencies.Count == 1)
        {
            calibrationPressureFrequencies.Add(
            new
            {
                RecordingType = RecordingType.Calibration,
                Pressure_Pa = 0,
                BlockadeFrequency_Hz = 0.0
            });
        }

        // Same single-point rule as for calibration, applied to the sample recordings.
        if (samplePressureFrequencies.Count == 1)
        {
            samplePressureFrequencies.Add(
            new
            {
                RecordingType = RecordingType.Sample,
                Pressure_Pa = 0,
                BlockadeFrequency_Hz = 0.0
            });
        }

        // Gradient of blockade frequency against pressure for calibration recordings, with
        // pressure as the first selector.
        var particleFlowRate_ulPerNanosecond = _aggregateQueryService.GetLineOfBestFitGradient(
            calibrationPressureFrequencies,
            (pf, i) => pf.Pressure_Pa,
            (pf, i) => pf.BlockadeFrequency_Hz);

        var particleFrequency_Hz = _aggregateQueryService.GetLineOfBestFitGradient(
            samplePressureFrequencies,
            (pf, i) => pf.Pressure_Pa,
            (pf, i) => pf.BlockadeFrequency_Hz);

        // The sample gradient over the calibration gradient scales the diluted calibration
        // concentration. For example, gradients 0.1 and 0.05 with raw concentration 1e9 and
        // dilution 2 give 2 × 5e8 = 1e9.
        return particleFrequency_Hz / particleFlowRate_ulPerNanosecond * (calibrationRawConcentration_pPerMl / dilutionFactor);
    }

    public double GetMeanDiOverI(IQueryable<Blockade> blockades)
    {
        return _aggregateQueryService.GetMean(
            blockades,
            b => b.BlockadeMagnitude / Math.Abs(b.BaselineSignal)
        );
    }

    /// <summary>
    /// The cube root is taken per blockade before averaging, so this is the mean of cube roots, not
    /// the cube root of the mean; Math.Pow returns NaN for a negative ratio.
    /// </summary>
    public double GetMeanCubeRootDiOverI(IQueryable<Blockade> blockades)
    {
        return _aggregateQueryService.GetMean(
            blockades,
            b => Math.Pow(b.BlockadeMagnitude / Math.Abs(b.BaselineSignal), 1.0 / 3.0)
        );
    }

    /// <summary>
    /// Same mean noise as GetBlockadeNoiseMean_nA, multiplied by 1000.
    /// </summary>
    public double GetMeanRmsNoise(IQueryable<Blockade> blockades)
    {
        return _aggregateQueryService.GetMean(
            blockades,
            b => b.AverageNoiseSignal
        ) * 1000;
    }

    /// <summary>
    /// Durations of all blockades are flattened, those with proportions strictly between 0.14 and
    /// 0.51 are kept, and they are grouped by exact proportion value. Each group averages 1 /
    /// (seconds × 1000), the inverse of the duration in milliseconds: durations of 0.002 s and
    /// 0.004 s give 0.5 and 0.25, averaging 0.375. The result is a deferred query ordered by
    /// proportion.
    /// </summary>
    public IQueryable<Tuple<double, double>> GetMeanFullWidthNthMaximumInverses_inverseMsOverPorePosition(IQueryable<Blockade> blockades)
    {
        return blockades
            .SelectMany(b => b.Durations)
            .Where(d => d.BlockadeMagnitudeProportion > 0.14 && d.BlockadeMagnitudeProportion < 0.51)
            .GroupBy(d => d.BlockadeMagnitudeProportion)
            .Select(g => new
            {
                Proportion = g.Key,
                AverageDurationInverse = g.Average(i => 1.0 / (i.Duration_Seconds!.Value * 1_000.0))
            })
            .OrderBy(s => s.Proportion)
            .Select(s => new Tuple<double, double>(s.Proportion, s.AverageDurationInverse));
    }

    /// <summary>
    /// Count runs the query once, and an empty input returns NaN. Durations are kept when their
    /// proportion lies strictly within 0.01 of porePosition, so 0.25 keeps (0.24, 0.26). The
    /// nullable cast lets Average return null on an empty match instead of throwing, and the null
    /// is mapped to NaN.
    /// </summary>
    public double GetMeanParticleSpeedAtPorePosition_inverseMs(IQueryable<Blockade> blockades, double porePosition)
    {
        if (blockades.Count() == 0)
        {
            return double.NaN;
        }

        return blockades
        .SelectMany(b => b.Durations)
        .Where(d => d.BlockadeMagnitudeProportion > porePosition - 0.01 && d.BlockadeMagnitudeProportion < porePosition + 0.01)
        .Average(d => (double?)(1.0 / (1_000.0 * d.Duration_Seconds!.Value))) ?? double.NaN;
    }

    /// <summary>
    /// The quarter-maximum mean, median and standard deviation all build their selector with
    /// proportion 0.25.
    /// </summary>
    public double GetBlockadeFwqmMean_ms(IQueryable<Blockade> blockades)
    {
        return _aggregateQueryService.GetMean(
            blockades,
            _queryExpressionService.CreateBlockadeFwnmDurationMillisecondsExpression(0.25));
    }

    public double GetBlockadeFwqmMedian_ms(IQueryable<Blockade> blockades)
    {
        return _aggregateQueryService.GetMedian(
            blockades,
            _queryExpressionService.CreateBlockadeFwnmDurationMillisecondsExpression(0.25));
    }

    public double GetBlockadeFwqmStandardDeviation_ms(IQueryable<Blockade> blockades)
    {
        return _aggregateQueryService.GetStandardDeviation(
            blockades,
            _queryExpressionService.CreateBlockadeFwnmDurationMillisecondsExpression(0.25));
    }

    /// <summary>
    /// The half-maximum mean, standard deviation and mode first restrict blockades to those having
    /// a usable 0.5 width.
    /// </summary>
    public double GetBlockadeFwhmMean_ms(IQueryable<Blockade> blockades)
    {
        return _aggregateQueryService.GetMean(
            _withAHalfMaximumWidth(blockades),
            _queryExpressionService.CreateBlockadeFwhmDurationMillisecondsExpression());
    }

    /// <summary>
    /// Keeps blockades with a duration at proportion exactly 0.5 and a non-null value, so the
    /// half-maximum selector has a width to read.
    /// </summary>
    private static IQueryable<Blockade> _withAHalfMaximumWidth(IQueryable<Blockade> blockades)
    {
        return blockades.Where(b =>
            b.Durations.Any(d => d.BlockadeMagnitudeProportion == 0.5 && d.Duration_Seconds != null)
        );
    }

    /// <summary>
    /// Bin widths passed to GetMode for the magnitude and half-maximum width modes.
    /// </summary>
    private static readonly double _magnitudeModeBinSize_nA = 0.025;
    private static readonly double _fwhmModeBinSize_ms = 0.00025;

    public double GetBlockadeFwhmStandardDeviation_ms(IQueryable<Blockade> blockades)
    {
        return _aggregateQueryService.GetStandardDeviation(
            _withAHalfMaximumWidth(blockades),
            _queryExpressionService.CreateBlockadeFwhmDurationMillisecondsExpression());
    }

    public ContinuousModeInterval GetBlockadeFwhmMode(IQueryable<Blockade> blockades)
    {
        return _aggregateQueryService.GetMode(
            _withAHalfMaximumWidth(blockades),
            _queryExpressionService.CreateBlockadeFwhmDurationMillisecondsExpression(),
            binSize: _fwhmModeBinSize_ms
        );
    }

    /// <summary>
    /// No scaling is applied here, unlike GetMeanRmsNoise.
    /// </summary>
    public double GetBlockadeNoiseMean_nA(IQueryable<Blockade> blockades)
    {
        return _aggregateQueryService.GetMean(
            blockades,
            b => b.AverageNoiseSignal
        );
    }

    public double GetBlockadeNoiseMedian_nA(IQueryable<Blockade> blockades)
    {
        return _aggregateQueryService.GetMedian(
            blockades,
            b => b.AverageNoiseSignal
        );
    }

    public double GetBlockadeNoiseStandardDeviation_nA(IQueryable<Blockade> blockades)
    {
        return _aggregateQueryService.GetStandardDeviation(
            blockades,
            b => b.AverageNoiseSignal
        );
    }

    public double GetBlockadeMagnitudeStandardDeviation_nA(IQueryable<Blockade> blockades)
    {
        return _aggregateQueryService.GetStandardDeviation(
            blockades,
            b => b.BlockadeMagnitude
        );
    }

    public double GetBlockadeMagnitudeMean_nA(IQueryable<Blockade> blockades)
    {
        return _aggregateQueryService.GetMean(
            blockades,
            b => b.BlockadeMagnitude
        );
    }

    public double GetBlockadeMagnitudeMedian_nA(IQueryable<Blockade> blockades)
    {
        return _aggregateQueryService.GetMedian(
            blockades,
            b => b.BlockadeMagnitude
        );
    }

    /// <summary>
    /// Duration in milliseconds is the sample count divided by the sample frequency times 1000: 50
    /// samples at 10,000 Hz give 5 ms.
    /// </summary>
    public double GetBlockadeDurationStandardDeviation(IQueryable<Blockade> blockades, double sampleFrequency_Hz)
    {
        return _aggregateQueryService.GetStandardDeviation(
            blockades,
            b => (b.BlockadeEndIndex - b.BlockadeStartIndex) / sampleFrequency_Hz * 1.0E3
        );
    }

    public double GetBlockadeDurationMean(IQueryable<Blockade> blockades, double sampleFrequency_Hz)
    {
        return _aggregateQueryService.GetMean(
            blockades,
            b => (b.BlockadeEndIndex - b.BlockadeStartIndex) / sampleFrequency_Hz * 1.0E3
        );
    }

    public ContinuousModeInterval GetBlockadeMagnitudeMode(IQueryable<Blockade> blockades)
    {
        return _aggregateQueryService.GetMode(
            blockades,
            b => b.BlockadeMagnitude,
            binSize: _magnitudeModeBinSize_nA
        );
    }

    /// <summary>
    /// The mode is found over whole sample counts with bins one sample wide, then converted to
    /// milliseconds.
    /// </summary>
    public ContinuousModeInterval GetBlockadeDurationMode(IQueryable<Blockade> blockades, double sampleFrequency_Hz)
    {
        var durationModeInterval = _aggregateQueryService.GetMode(
            blockades,
            b => b.BlockadeEndIndex - b.BlockadeStartIndex,
            binSize: 1L
        );

        // Milliseconds per sample. At 10,000 Hz this is 0.1, so a returned centre of 12.5 and
        // width 1 become (12.5 − 0.5) × 0.1 = 1.2 ms and 0.1 ms.
        var conversion = 1E3 / sampleFrequency_Hz;

        //  This ensures the values are represented correctly within their bin.
        return new ContinuousModeInterval(
            (durationModeInterval.IntervalCentre - 0.5) * conversion,
            durationModeInterval.IntervalWidth * conversion
        );
    }

    /// <summary>
    /// Diameters are binned in steps of 5.0 to find the mode.
    /// </summary>
    public ContinuousModeInterval GetParticleDiameterMode(IQueryable<Particle> particles)
    {
        return _aggregateQueryService.GetMode(
            particles,
            p => p.Diameter_nM,
            binSize: 5.0
        );
    }

    public double GetParticleDiamaterStandardDeviation(IQueryable<Particle> particles)
    {
        return _aggregateQueryService.GetStandardDeviation(
            particles,
            p => p.Diameter_nM
        );
    }

    public double GetParticleDiameterMean(IQueryable<Particle> particles)
    {
        return _aggregateQueryService.GetMean(
            particles,
            p => p.Diameter_nM
        );
    }

    public double GetParticleDiameterMin(IQueryable<Particle> particles)
    {
        return _aggregateQueryService.GetMin(
            particles,
            p => p.Diameter_nM
        );
    }

    public double GetParticleDiameterMax(IQueryable<Particle> particles)
    {
        return _aggregateQueryService.GetMax(
            particles,
            p => p.Diameter_nM
        );
    }

    public double GetParticleZetaMean(IQueryable<Particle> particles)
    {
        return _aggregateQueryService.GetMean(
            particles,
            p => p.Charge_mV!.Value
        );
    }

    public double GetParticleZetaStandardDeviation(IQueryable<Particle> particles)
    {
        return _aggregateQueryService.GetStandardDeviation(
            particles,
            p => p.Charge_mV!.Value
        );
    }

    /// <summary>
    /// Percentiles are given as fractions, and each of the three calls runs the query separately;
    /// values come back as 10th, 50th and 90th in that order.
    /// </summary>
    public IEnumerable<double> GetParticleZetaPercentiles(IQueryable<Particle> particles)
    {
        var lowerPercentile = _aggregateQueryService.GetPercentile(
            particles,
            p => p.Charge_mV!.Value,
            0.1);

        var medianValue = _aggregateQueryService.GetPercentile(
            particles,
            p => p.Charge_mV!.Value,
            0.5);

        var upperPercentile = _aggregateQueryService.GetPercentile(
            particles,
            p => p.Charge_mV!.Value,
            0.9);

        return
        [
            lowerPercentile,
            medianValue,
            upperPercentile
        ];
    }

    public IEnumerable<double> GetParticleDiameterPercentiles(IQueryable<Particle> particles)
    {
        var lowerPercentile = _aggregateQueryService.GetPercentile(
            particles,
            p => p.Diameter_nM,
            0.1);

        var medianValue = _aggregateQueryService.GetPercentile(
            particles,
            p => p.Diameter_nM,
            0.5);

        var upperPercentile = _aggregateQueryService.GetPercentile(
            particles,
            p => p.Diameter_nM,
            0.9);

        return
        [
            lowerPercentile,
            medianValue,
            upperPercentile
        ];
    }

    /// <summary>
    /// The interquartile range is the 75th percentile minus the 25th.
    /// </summary>
    public double GetParticleZetaInterquartileRange(IQueryable<Particle> particles)
    {
        var lowerPercentile = _aggregateQueryService.GetPercentile(
            particles,
            p => p.Charge_mV!.Value,
            0.25);

        var upperPercentile = _aggregateQueryService.GetPercentile(
            particles,
            p => p.Charge_mV!.Value,
            0.75);

        return upperPercentile - lowerPercentile;
    }

    /// <summary>
    /// Both services are set only in the constructor and shared by every statistic method.
    /// </summary>
    private readonly IAggregateQueryService _aggregateQueryService;
    private readonly IQueryExpressionService _queryExpressionService;
}

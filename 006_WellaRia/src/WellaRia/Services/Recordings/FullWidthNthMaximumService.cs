/*
 * Fits straight lines to mean inverse durations measured at several voltages and pressures, one
 * line per blockade magnitude proportion, and combines the fitted values with a sample's pressure
 * and bias to estimate a zeta potential for each proportion. Inputs are grouped into eight rows,
 * one for each proportion from 0.15 to 0.5 in steps of 0.05, as points against bias voltage or
 * pressure. Least-squares fits through those rows give zero-volt intercepts, voltage slopes and
 * pressure slopes, which later methods combine with a sample blockade's speeds. Every method
 * indexes rows by position, so the eight-row order set up here must hold from start to finish. The
 * class keeps no state between calls.
 */
namespace WellaRia.Services.Recordings;

using WellaRia.Entities.Recordings;

public class FullWidthNthMaximumService : IFullWidthNthMaximumService
{
    public FullWidthNthMaximumService() {}

    /// <summary>
    /// Ordinary least-squares slope, the sum of (x − mean x)(y − mean y) over the sum of (x − mean
    /// x)². For (1,2), (2,4), (3,6) the means are 2 and 4, the numerator is 2 + 0 + 2 = 4 and the
    /// denominator 1 + 0 + 1 = 2, giving 2. An empty sequence makes Average throw; if all x values
    /// are equal the denominator is zero and the result is infinity or NaN rather than an
    /// exception.
    /// </summary>
    private double _getLineOfBestFitGradient(IEnumerable<Tuple<double, double>> values)
    {
        // adapted from https://www.mathsisfun.com/data/least-squares-regression.html

        double xMean = values.Average(v => v.Item1);
        double yMean = values.Average(v => v.Item2);

        double numerator = values.Sum(v => (v.Item1 - xMean) * (v.Item2 - yMean));

        double denominator = values.Sum(v => Math.Pow(v.Item1 - xMean, 2));

        return numerator / denominator;
    }

    /// <summary>
    /// Value of the fitted line at x = 0, using the gradient passed in rather than refitting, so
    /// callers must pass the gradient of these same values. For the points above, c = 4 − 2 × 2 =
    /// 0. The means are recomputed here, so the sequence is enumerated again and must yield the
    /// same items each time.
    /// </summary>
    private double _getLineOfBestFitIntercept(IEnumerable<Tuple<double, double>> values, double gradient)
    {
        double xMean = values.Average(v => v.Item1);
        double yMean = values.Average(v => v.Item2);

        //    y = mx + c
        // => c = y - mx

        return yMean - (gradient * xMean);
    }

    /// <summary>
    /// Builds one row of three (voltage in mV, mean inverse duration) points for a single blockade
    /// proportion by taking, from each of the three series, the entry whose proportion lies within
    /// 0.01 of the target. Single throws if a series has no such entry or more than one; with
    /// targets 0.05 apart the 0.01 window keeps neighbouring proportions from both matching.
    /// </summary>
    private Tuple<double, double>[] _getMeanDurationInverseVsVoltsAtPorePosition_inverseMsOverMv
    (
        Tuple<double, double>[] v1p1MeanInverseDuartions_ms,
        Tuple<double, double>[] v2p1MeanInverseDuartions_ms,
        Tuple<double, double>[] v3p1MeanInverseDuartions_ms,
        double v1_mV,
        double v2_mV,
        double v3_mV,
        double blockadeMagnitudeProportion
    )
    {
        // Three points per row is what GetElectrophoreticSlopes later reads, by positions 0 to 2.
        Tuple<double, double>[] meanInverseDuartions =
        {
            new Tuple<double, double>
            (
                v1_mV,
                v1p1MeanInverseDuartions_ms
                    .Single(d => Math.Abs(d.Item1 - blockadeMagnitudeProportion) < 0.01)
                    .Item2
            ),
            new Tuple<double, double>
            (
                v2_mV,
                v2p1MeanInverseDuartions_ms
                    .Single(d => Math.Abs(d.Item1 - blockadeMagnitudeProportion) < 0.01)
                    .Item2
            ),
            new Tuple<double, double>
            (
                v3_mV,
                v3p1MeanInverseDuartions_ms
                    .Single(d => Math.Abs(d.Item1 - blockadeMagnitudeProportion) < 0.01)
                    .Item2
            )
        };

        return meanInverseDuartions;
    }

    /// <summary>
    /// Returns eight rows in ascending proportion order, 0.15, 0.2 up to 0.5, each the three-point
    /// voltage row for that proportion. Row index i therefore stands for proportion 0.15 + 0.05 ×
    /// i, so index 3 is 0.3, and the fitting methods and GetSpeedsFromBlockade rely on that
    /// mapping. Each series must hold one entry near every one of the eight proportions or the call
    /// throws.
    /// </summary>
    public Tuple<double, double>[][] GetMeanDurationInversesVsVoltsFromRecordingsInMeasurement_inverseMsOverMv
    (
        Tuple<double, double>[] v1p1MeanInverseDuartions_inverseMsOverPorePosition,
        Tuple<double, double>[] v2p1MeanInverseDuartions_inverseMsOverPorePosition,
        Tuple<double, double>[] v3p1MeanInverseDuartions_inverseMsOverPorePosition,
        double v1P1RecordingBias_mv,
        double v2P1RecordingBias_mv,
        double v3P1RecordingBias_mv
    )
    {
        return new Tuple<double, double>[][]
        {
            _getMeanDurationInverseVsVoltsAtPorePosition_inverseMsOverMv
            (
                v1p1MeanInverseDuartions_inverseMsOverPorePosition,
                v2p1MeanInverseDuartions_inverseMsOverPorePosition,
                v3p1MeanInverseDuartions_inverseMsOverPorePosition,
                v1P1RecordingBias_mv,
                v2P1RecordingBias_mv,
                v3P1RecordingBias_mv,
                0.15
            ),
            _getMeanDurationInverseVsVoltsAtPorePosition_inverseMsOverMv
            (
                v1p1MeanInverseDuartions_inverseMsOverPorePosition,
                v2p1MeanInverseDuartions_inverseMsOverPorePosition,
                v3p1MeanInverseDuartions_inverseMsOverPorePosition,
                v1P1RecordingBias_mv,
                v2P1RecordingBias_mv,
                v3P1RecordingBias_mv,
                0.2
            ),
            _getMeanDurationInverseVsVoltsAtPorePosition_inverseMsOverMv
            (
                v1p1MeanInverseDuartions_inverseMsOverPorePosition,
                v2p1MeanInverseDuartions_inverseMsOverPorePosition,
                v3p1MeanInverseDuartions_inverseMsOverPorePosition,
                v1P1RecordingBias_mv,
                v2P1RecordingBias_mv,
                v3P1RecordingBias_mv,
                0.25
            ),
            _getMeanDurationInverseVsVoltsAtPorePosition_inverseMsOverMv
            (
                v1p1MeanInverseDuartions_inverseMsOverPorePosition,
                v2p1MeanInverseDuartions_inverseMsOverPorePosition,
                v3p1MeanInverseDuartions_inverseMsOverPorePosition,
                v1P1RecordingBias_mv,
                v2P1RecordingBias_mv,
                v3P1RecordingBias_mv,
                0.3
            ),
            _getMeanDurationInverseVsVoltsAtPorePosition_inverseMsOverMv
            (
                v1p1MeanInverseDuartions_inverseMsOverPorePosition,
                v2p1MeanInverseDuartions_inverseMsOverPorePosition,
                v3p1MeanInverseDuartions_inverseMsOverPorePosition,
                v1P1RecordingBias_mv,
                v2P1RecordingBias_mv,
                v3P1RecordingBias_mv,
                0.35
            ),
            _getMeanDurationInverseVsVoltsAtPorePosition_inverseMsOverMv
            (
                v1p1MeanInverseDuartions_inverseMsOverPorePosition,
                v2p1MeanInverseDuartions_inverseMsOverPorePosition,
                v3p1MeanInverseDuartions_inverseMsOverPorePosition,
                v1P1RecordingBias_mv,
                v2P1RecordingBias_mv,
                v3P1RecordingBias_mv,
                0.4
            ),
            _getMeanDurationInverseVsVoltsAtPorePosition_inverseMsOverMv
            (
                v1p1MeanInverseDuartions_inverseMsOverPorePosition,
                v2p1MeanInverseDuartions_inverseMsOverPorePosition,
                v3p1MeanInverseDuartions_inverseMsOverPorePosition,
                v1P1RecordingBias_mv,
                v2P1RecordingBias_mv,
                v3P1RecordingBias_mv,
                0.45
            ),
            _getMeanDurationInverseVsVoltsAtPorePosition_inverseMsOverMv
            (
                v1p1MeanInverseDuartions_inverseMsOverPorePosition,
                v2p1MeanInverseDuartions_inverseMsOverPorePosition,
                v3p1MeanInverseDuartions_inverseMsOverPorePosition,
                v1P1RecordingBias_mv,
                v2P1RecordingBias_mv,
                v3P1RecordingBias_mv,
                0.5
            )
        };
    }

    /// <summary>
    /// Pressure counterpart of the voltage row builder: two points, each pairing a pressure divided
    /// by 10 with the matching mean inverse duration, so 300 Pa becomes an x value of 30. The same
    /// 0.01 matching window and Single rules apply.
    /// </summary>
    private Tuple<double, double>[] _getMeanDurationInverseVsPressureAtPorePosition_inverseMsOverMmh20
    (
        Tuple<double, double>[] v1P1MeanInverseDurations_inverseMsOverProportion,
        Tuple<double, double>[] v1P2MeanInverseDurations_inverseMsOverProportion,
        double p1_Pa,
        double p2_Pa,
        double blockadeMagnitudeProportion
    )
    {
        Tuple<double, double>[] meanInverseSpeeds =
        {
            new Tuple<double, double>
            (
                p1_Pa / 10d,
                v1P1MeanInverseDurations_inverseMsOverProportion.Single(d => Math.Abs(d.Item1 - blockadeMagnitudeProportion) < 0.01).Item2
            ),
            new Tuple<double, double>
            (
                p2_Pa / 10d,
                v1P2MeanInverseDurations_inverseMsOverProportion.Single(d => Math.Abs(d.Item1 - blockadeMagnitudeProportion) < 0.01).Item2
            )
        };

        return meanInverseSpeeds;
    }

    /// <summary>
    /// Eight two-point pressure rows in the same proportion order as the voltage rows, so index i
    /// lines up across both sets.
    /// </summary>
    public Tuple<double, double>[][] GetMeanDurationInverseVsPressuresFromRecordingsInMeasurement_inverseMsInverseMmh20
    (
        Tuple<double, double>[] v1p1MeanInverseDuartions_inverseMsOverPorePosition,
        Tuple<double, double>[] v1p2MeanInverseDuartions_inverseMsOverPorePosition,
        double v1P1Pressure_Pa,
        double v1P2Pressure_Pa
    )
    {
        return new Tuple<double, double>[][]
        {
            _getMeanDurationInverseVsPressureAtPorePosition_inverseMsOverMmh20
            (
                v1p1MeanInverseDuartions_inverseMsOverPorePosition,
                v1p2MeanInverseDuartions_inverseMsOverPorePosition,
                v1P1Pressure_Pa,
                v1P2Pressure_Pa,
                0.15
            ),
            _getMeanDurationInverseVsPressureAtPorePosition_inverseMsOverMmh20
            (
                v1p1MeanInverseDuartions_inverseMsOverPorePosition,
                v1p2MeanInverseDuartions_inverseMsOverPorePosition,
                v1P1Pressure_Pa,
                v1P2Pressure_Pa,
                0.2
            ),
            _getMeanDurationInverseVsPressureAtPorePosition_inverseMsOverMmh20
            (
                v1p1MeanInverseDuartions_inverseMsOverPorePosition,
                v1p2MeanInverseDuartions_inverseMsOverPorePosition,
                v1P1Pressure_Pa,
                v1P2Pressure_Pa,
                0.25
            ),
            _getMeanDurationInverseVsPressureAtPorePosition_inverseMsOverMmh20
            (
                v1p1MeanInverseDuartions_inverseMsOverPorePosition,
                v1p2MeanInverseDuartions_inverseMsOverPorePosition,
                v1P1Pressure_Pa,
                v1P2Pressure_Pa,
                0.3
            ),
            _getMeanDurationInverseVsPressureAtPorePosition_inverseMsOverMmh20
            (
                v1p1MeanInverseDuartions_inverseMsOverPorePosition,
                v1p2MeanInverseDuartions_inverseMsOverPorePosition,
                v1P1Pressure_Pa,
                v1P2Pressure_Pa,
                0.35
            ),
            _getMeanDurationInverseVsPressureAtPorePosition_inverseMsOverMmh20
            (
                v1p1MeanInverseDuartions_inverseMsOverPorePosition,
                v1p2MeanInverseDuartions_inverseMsOverPorePosition,
                v1P1Pressure_Pa,
                v1P2Pressure_Pa,
                0.4
            ),
            _getMeanDurationInverseVsPressureAtPorePosition_inverseMsOverMmh20
            (
                v1p1MeanInverseDuartions_inverseMsOverPorePosition,
                v1p2MeanInverseDuartions_inverseMsOverPorePosition,
                v1P1Pressure_Pa,
                v1P2Pressure_Pa,
                0.45
            ),
            _getMeanDurationInverseVsPressureAtPorePosition_inverseMsOverMmh20
            (
                v1p1MeanInverseDuartions_inverseMsOverPorePosition,
                v1p2MeanInverseDuartions_inverseMsOverPorePosition,
                v1P1Pressure_Pa,
                v1P2Pressure_Pa,
                0.5
            )
        };
    }

    /// <summary>
    /// Fits each of the first eight voltage rows and returns its intercept, the predicted mean
    /// inverse duration at 0 mV. The gradient is computed first and fed to the intercept helper.
    /// Fewer than eight rows throws; any extra rows are ignored.
    /// </summary>
    public double[] GetMeanSpeedsAtZeroVolts_inverseMs(Tuple<double, double>[][] meanInverseDurationsVsVoltsFrom_inverseMsOverMv)
    {
        return new double[]
        {
            _getLineOfBestFitIntercept(meanInverseDurationsVsVoltsFrom_inverseMsOverMv[0], _getLineOfBestFitGradient(meanInverseDurationsVsVoltsFrom_inverseMsOverMv[0])),
            _getLineOfBestFitIntercept(meanInverseDurationsVsVoltsFrom_inverseMsOverMv[1], _getLineOfBestFitGradient(meanInverseDurationsVsVoltsFrom_inverseMsOverMv[1])),
            _getLineOfBestFitIntercept(meanInverseDurationsVsVoltsFrom_inverseMsOverMv[2], _getLineOfBestFitGradient(meanInverseDurationsVsVoltsFrom_inverseMsOverMv[2])),
            _getLineOfBestFitIntercept(meanInverseDurationsVsVoltsFrom_inverseMsOverMv[3], _getLineOfBestFitGradient(meanInverseDurationsVsVoltsFrom_inverseMsOverMv[3])),
            _getLineOfBestFitIntercept(meanInverseDurationsVsVoltsFrom_inverseMsOverMv[4], _getLineOfBestFitGradient(meanInverseDurationsVsVoltsFrom_inverseMsOverMv[4])),
            _getLineOfBestFitIntercept(meanInverseDurationsVsVoltsFrom_inverseMsOverMv[5], _getLineOfBestFitGradient(meanInverseDurationsVsVoltsFrom_inverseMsOverMv[5])),
            _getLineOfBestFitIntercept(meanInverseDurationsVsVoltsFrom_inverseMsOverMv[6], _getLineOfBestFitGradient(meanInverseDurationsVsVoltsFrom_inverseMsOverMv[6])),
            _getLineOfBestFitIntercept(meanInverseDurationsVsVoltsFrom_inverseMsOverMv[7], _getLineOfBestFitGradient(meanInverseDurationsVsVoltsFrom_inverseMsOverMv[7]))
        };
    }

    public double[] GetElectrophoreticSlopes_inverseMsInverseMv(Tuple<double, double>[][] meanInverseDurationsVsVoltsFrom_inverseMsOverMv)
    {
        // Copies each row with x divided by 1000, turning millivolts into volts, so the fitted
        // gradients come out 1000 times larger: a slope of 0.002 per mV becomes 2 per V. Only the
        // first three points of a row are kept, and a row with fewer throws.
        Tuple<double, double>[][] meanInverseDurationsVsVoltsFrom_inverseMsOverV =
            meanInverseDurationsVsVoltsFrom_inverseMsOverMv
                .Select(t =>
                    new Tuple<double, double>[]
                    {
                        new Tuple<double, double>(t[0].Item1 / 1000, t[0].Item2),
                        new Tuple<double, double>(t[1].Item1 / 1000, t[1].Item2),
                        new Tuple<double, double>(t[2].Item1 / 1000, t[2].Item2)
                    }
                )
                .ToArray();

        return new double[]
        {
            _getLineOfBestFitGradient(meanInverseDurationsVsVoltsFrom_inverseMsOverV[0]),
            _getLineOfBestFitGradient(meanInverseDurationsVsVoltsFrom_inverseMsOverV[1]),
            _getLineOfBestFitGradient(meanInverseDurationsVsVoltsFrom_inverseMsOverV[2]),
            _getLineOfBestFitGradient(meanInverseDurationsVsVoltsFrom_inverseMsOverV[3]),
            _getLineOfBestFitGradient(meanInverseDurationsVsVoltsFrom_inverseMsOverV[4]),
            _getLineOfBestFitGradient(meanInverseDurationsVsVoltsFrom_inverseMsOverV[5]),
            _getLineOfBestFitGradient(meanInverseDurationsVsVoltsFrom_inverseMsOverV[6]),
            _getLineOfBestFitGradient(meanInverseDurationsVsVoltsFrom_inverseMsOverV[7])
        };
    }

    /// <summary>
    /// Divides every slope by the zeta difference between calibration particle and nanopore. With a
    /// slope of 2, particle zeta −30 mV and nanopore zeta −10 mV the divisor is −20 and the result
    /// −0.1. Equal zetas give a zero divisor and infinite or NaN results.
    /// </summary>
    public double[] GetElectrophoreticSlopesPerZetaMv_inverseMsInverseMvSquared
    (
        double[] electrophoreticSlopes_inverseMsInverseMv,
        double calibrationParticleZeta_mV,
        double nanoporeZeta_mV
    )
    {
        return new double[]
        {
            electrophoreticSlopes_inverseMsInverseMv[0] / (calibrationParticleZeta_mV - nanoporeZeta_mV),
            electrophoreticSlopes_inverseMsInverseMv[1] / (calibrationParticleZeta_mV - nanoporeZeta_mV),
            electrophoreticSlopes_inverseMsInverseMv[2] / (calibrationParticleZeta_mV - nanoporeZeta_mV),
            electrophoreticSlopes_inverseMsInverseMv[3] / (calibrationParticleZeta_mV - nanoporeZeta_mV),
            electrophoreticSlopes_inverseMsInverseMv[4] / (calibrationParticleZeta_mV - nanoporeZeta_mV),
            electrophoreticSlopes_inverseMsInverseMv[5] / (calibrationParticleZeta_mV - nanoporeZeta_mV),
            electrophoreticSlopes_inverseMsInverseMv[6] / (calibrationParticleZeta_mV - nanoporeZeta_mV),
            electrophoreticSlopes_inverseMsInverseMv[7] / (calibrationParticleZeta_mV - nanoporeZeta_mV)
        };
    }

    /// <summary>
    /// Gradient of each two-point pressure row, the change in mean inverse duration per unit of the
    /// pressure x value; with only two points the fit is the exact slope between them, and equal
    /// pressures give a zero denominator.
    /// </summary>
    public double[] GetSpeedPerUnitPressureAtBaseVoltage_inverseMsInverseMmH20(Tuple<double, double>[][] meanInverseDurationsVsPressures_inverseMsOverMmh20)
    {
        return new double[]
        {
            _getLineOfBestFitGradient(meanInverseDurationsVsPressures_inverseMsOverMmh20[0]),
            _getLineOfBestFitGradient(meanInverseDurationsVsPressures_inverseMsOverMmh20[1]),
            _getLineOfBestFitGradient(meanInverseDurationsVsPressures_inverseMsOverMmh20[2]),
            _getLineOfBestFitGradient(meanInverseDurationsVsPressures_inverseMsOverMmh20[3]),
            _getLineOfBestFitGradient(meanInverseDurationsVsPressures_inverseMsOverMmh20[4]),
            _getLineOfBestFitGradient(meanInverseDurationsVsPressures_inverseMsOverMmh20[5]),
            _getLineOfBestFitGradient(meanInverseDurationsVsPressures_inverseMsOverMmh20[6]),
            _getLineOfBestFitGradient(meanInverseDurationsVsPressures_inverseMsOverMmh20[7])
        };
    }

    /// <summary>
    /// Predicts, for each proportion, the pressure-driven speed in the sample by starting from the
    /// zero-volt intercept and moving along the pressure slope by the sample's pressure offset from
    /// the base calibration pressure. Both arrays must be index-aligned and hold at least eight
    /// values.
    /// </summary>
    public double[] GetSamplePressureSpeeds_inverseMs(
        Recording sampleRecording,
        double baseCalibrationPressure_Pa,
        double[] convectionPerUnitPressureAtBaseVoltages_inverseMsInverseMmh20,
        double[] meanConvectionsAtZeroVolts_inverseMs)
    {
        // Both pressures are divided by 10 as in the pressure rows so the offset matches the
        // slope's x units. Example: recording pressure 500 and base 300 give 50 − 30 = 20; with an
        // intercept of 0.1 and a slope of 0.002 the row value is 0.1 + 20 × 0.002 = 0.14.
        double samplePressureDifference_mmH20 = (sampleRecording.RecordingPressure / 10d) - (baseCalibrationPressure_Pa / 10d); 

        return new double[]
        {
            meanConvectionsAtZeroVolts_inverseMs[0] + (samplePressureDifference_mmH20 * convectionPerUnitPressureAtBaseVoltages_inverseMsInverseMmh20[0]),
            meanConvectionsAtZeroVolts_inverseMs[1] + (samplePressureDifference_mmH20 * convectionPerUnitPressureAtBaseVoltages_inverseMsInverseMmh20[1]),
            meanConvectionsAtZeroVolts_inverseMs[2] + (samplePressureDifference_mmH20 * convectionPerUnitPressureAtBaseVoltages_inverseMsInverseMmh20[2]),
            meanConvectionsAtZeroVolts_inverseMs[3] + (samplePressureDifference_mmH20 * convectionPerUnitPressureAtBaseVoltages_inverseMsInverseMmh20[3]),
            meanConvectionsAtZeroVolts_inverseMs[4] + (samplePressureDifference_mmH20 * convectionPerUnitPressureAtBaseVoltages_inverseMsInverseMmh20[4]),
            meanConvectionsAtZeroVolts_inverseMs[5] + (samplePressureDifference_mmH20 * convectionPerUnitPressureAtBaseVoltages_inverseMsInverseMmh20[5]),
            meanConvectionsAtZeroVolts_inverseMs[6] + (samplePressureDifference_mmH20 * convectionPerUnitPressureAtBaseVoltages_inverseMsInverseMmh20[6]),
            meanConvectionsAtZeroVolts_inverseMs[7] + (samplePressureDifference_mmH20 * convectionPerUnitPressureAtBaseVoltages_inverseMsInverseMmh20[7])
        };
    }

    /// <summary>
    /// Keeps durations whose proportion is between 0.149 and 0.51, a window slightly wider than
    /// 0.15 to 0.5 so floating-point values at the ends are not dropped, sorts them ascending so
    /// position i matches row i elsewhere, and turns each duration into an inverse duration per
    /// millisecond: 0.002 s becomes 2 ms and then 0.5. Each kept duration must have a value, and a
    /// zero duration gives infinity.
    /// </summary>
    public double[] GetSpeedsFromBlockade_inverseMs(Blockade blockade)
    {
        return blockade.Durations
            .Where(d => d.BlockadeMagnitudeProportion >= 0.149 && d.BlockadeMagnitudeProportion <= 0.51)
            .OrderBy(d => d.BlockadeMagnitudeProportion)
            .Select(d => 1d / (d.Duration_Seconds!.Value * 1000))
            .ToArray();
    }

    /// <summary>
    /// Removes the pressure-driven part from each blockade speed and divides by the bias in volts,
    /// giving a speed-per-volt slope for each proportion. Example: speed 0.5 minus pressure speed
    /// 0.14 is 0.36, and a 200 mV bias is 0.2 V, so the slope is 1.8. Speeds are paired with
    /// samplePressureSpeeds by position, so more kept durations than that array holds make the
    /// indexing throw; a zero bias gives infinite or NaN values.
    /// </summary>
    public double[] GetBlockadeChargeSpeedOverVoltageSlopes_inverseMsInverseMv(
        Blockade blockade,
        double recordingBias_mv,
        double[] samplePressureSpeeds_inverseMs)
    {
        double recordingBias_V = recordingBias_mv / 1000;
        double[] blockadeSpeeds_inverseMs = GetSpeedsFromBlockade_inverseMs(blockade);


        return 
            blockadeSpeeds_inverseMs
                .Select((c, i) => c - samplePressureSpeeds_inverseMs[i])
                .Select(c => c / recordingBias_V)
                .ToArray();
    }

    /// <summary>
    /// Inverts the per-zeta scaling: that value is a slope divided by (particle zeta − nanopore
    /// zeta), so dividing a blockade slope by it and adding the nanopore zeta returns the zeta that
    /// would give that slope. Example: 1.8 / −0.1 = −18, plus a nanopore zeta of −10 gives −28 mV.
    /// The result has one entry per blockade slope, indexed against the per-zeta array.
    /// </summary>
    public double[] GetBlockadeWorkingZetaPotentials_mv(
        double[] blockadeChargeSpeedVsVoltageSlopes_inverseMsInverseMv,
        double[] electrophoreticSlopesPerZetaMv_inverseMsInverseMvSquared,
        double nanoporeZeta_mv)
    {
        return 
            blockadeChargeSpeedVsVoltageSlopes_inverseMsInverseMv
                .Select((s, i) => 
                    (s / electrophoreticSlopesPerZetaMv_inverseMsInverseMvSquared[i])
                    + nanoporeZeta_mv
                )
                .ToArray();
    }
}

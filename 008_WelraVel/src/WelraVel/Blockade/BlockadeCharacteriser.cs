/*
 * Fits a four-parameter Lorentzian to the raw residual current around one detected blockade, then
 * reports, draws and writes back the fitted shape. Characterise gathers the states before, in and
 * after the blockade and derives a starting guess from the sample-shifted peak. It then runs
 * MathNet's Levenberg-Marquardt minimiser with the analytic Jacobian. The guess, fitted
 * parameters, baseline, noise and success flags are kept in instance fields, which ExportCsv, Plot
 * and Recalculate read. Those three methods therefore describe a blockade only after Characterise
 * has run for that same blockade; otherwise they see zeros or the values left by the previous
 * call.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.Linq;
using CsvHelper;
using CsvHelper.Configuration;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.Optimization;
using WelraVel.Recording;
using WelraVel.TraceAnalysis.DataStructures;
using ScottPlot;

namespace WelraVel.Blockade {
    /// <summary>
    /// One instance is reused across blockades, and every Characterise call overwrites the shared
    /// fields. Export, plotting and recalculation for a blockade must therefore follow its own
    /// Characterise call, before the next blockade is characterised.
    /// </summary>
    public class BlockadeCharacteriser : IBlockadeCharacteriser {
        private uint _sampleFrequency_Hz; // Hz
        /// <summary>
        /// Multiplier of the average noise used only when drawing detection thresholds, which are
        /// drawn as the baseline minus this factor times the noise.
        /// </summary>
        private double _timesSigmaThreshold;

        /// <summary>
        /// Baseline and noise taken from the sample-shifted start state of the last characterised
        /// blockade; they are reported in the CSV and in the plot title.
        /// </summary>
        private double _rawBaselineSignal_nA; // nA
        private double _rawAverageNoise_nA; // nA
        /// <summary>
        /// Starting parameters for the fit, in the model's order: offset, amplitude, peak time,
        /// gamma. They are also drawn as their own curve in the plot.
        /// </summary>
        private double _initialGuessOffset_nA; // nA
        private double _initialGuessAmplitude_nA; // nA
        private double _initialGuessPeakTime_s; // s
        private double _initialGuessGamma_s; // s
        /// <summary>
        /// Parameters returned by the minimiser; gamma is stored as its absolute value.
        /// </summary>
        private double _curveFittedOffset_nA; // nA
        private double _curveFittedAmplitude_nA; // nA
        private double _curveFittedPeakTime_s; // s
        private double _curveFittedGamma_s; // s
        /// <summary>
        /// Success means the minimiser threw no exception; the iteration flag is set when the
        /// iteration count reached the minimiser's cap.
        /// </summary>
        private bool _fittingSuccess;
        private bool _maximumIterationExeeded;
        private int _iterationCount;

        public BlockadeCharacteriser(uint sampleFrequency_Hz, double timesSigmaThreshold) {
            _sampleFrequency_Hz = sampleFrequency_Hz;
            _timesSigmaThreshold = timesSigmaThreshold;
        }

        /// <summary>
        /// Underlying lorentzian model with function parameter vector <paramref name="p"/>. Parameter vector p is defind as follows:
        /// p[0] = <c>y0</c> vertical offset
        /// p[1] = <c>A</c> Amplitude (height), 
        /// p[2] = <c>x0</c> horizontal shift, 
        /// p[3] = <c>gamma</c> FWHM1/2
        /// parameter vector <paramref name="x"/> represents input samples to be applied in the lorentzian function.
        /// </summary> 
        private Vector<double> _lorentzianVectors(Vector<double> p, Vector<double> x) {
            double y0 = p[0];
            double A = p[1];
            double x0 = p[2];
            double g = p[3];
            // Each element is y0 + A·g²/((x−x0)²+g²), so the curve equals y0+A at x0 and y0+A/2 at
            // x0±g. Example: y0=0, A=−2 nA, g=1e-4 s and x−x0=1e-4 s give −1 nA. Because g only
            // appears squared, g and −g give the same curve.
            return Vector<double>.Build.Dense(x.Count, i => {
                double dx = x[i] - x0;
                double gSqrd = g * g;
                return y0 + A * gSqrd / (dx * dx + gSqrd);
            });
        }

        /// <summary>
        /// Calculates the Jacobian matrix for the lorentzian function.
        /// Parameter vector p is defind as follows:
        /// p[0] = y0 (offset), 
        /// p[1] = A, 
        /// p[2] = x0, 
        /// p[3] = gamma
        /// </summary>
        private Matrix<double> _jacobian(Vector<double> p, Vector<double> x) {
            double A = p[1];
            double x0 = p[2];
            double g = p[3];
            // Columns are the partial derivatives of the model with respect to y0, A, x0 and g, in
            // that order, so they must match the parameter vector's order. For g, differentiating
            // A·g²/(dx²+g²) gives 2A·g·dx²/denom².
            return Matrix<double>.Build.Dense(x.Count, 4, (i, col) => {
                double dx = x[i] - x0;
                double gSqrd = g * g;
                double dxSqrd = dx * dx;
                double denom = dxSqrd + gSqrd;
                double denomSqrd = denom * denom;
                // The denominator is zero only when g is zero and the sample lies exactly on x0;
                // the exception escapes to Characterise, which marks the fit as failed.
                if (denom == 0) {
                    throw new DivideByZeroException(
                        "Division by zero in Jabcobian function");
                }
                return col switch {
                    0 => 1,
                    1 => gSqrd / denom,
                    2 => 2 * A * gSqrd * dx / denomSqrd,
                    3 => 2 * A * g * dxSqrd / denomSqrd,
                    _ => 0
                };
            });
        }

        private double[] _getLinearSpacedArray(double start, double end, int steps) {
            double[] result = new double[steps];
            // The step magnitude is the span divided by steps−1, and its sign is taken from end.
            // For positive times with end > start, the array therefore runs from start to end
            // inclusive. Example: start 0.001, end 0.003 and steps 3 give a step of 0.001 and the
            // values 0.001, 0.002, 0.003.
            double adjustedStepSize = end / Math.Abs(end) * Math.Abs(end - start) / (steps - 1);
            for (int i = 0; i < steps; i++) {
                result[i] = start + i * adjustedStepSize;
            }
            return result;
        }

        /// <summary>
        /// Stores baseline and noise in fields and sets the four initial-guess fields. It hands
        /// back the raw times and raw residuals of every before, in and after state as the data to
        /// fit.
        /// </summary>
        private void _calculateInitialGuess(BlockadeCommon blockade, double initialFwhm_s, uint sampleShift, out double[] times, out double[] residuals) {
            List<TraceState> adjacentBlockadeStates = new List<TraceState>();
            adjacentBlockadeStates.AddRange(blockade.StatesBeforeBlockade);
            adjacentBlockadeStates.AddRange(blockade.StatesInBlockade);
            adjacentBlockadeStates.AddRange(blockade.StatesAfterBlockade);

            // Subtracting sampleShift moves the detected start index onto the matching raw sample;
            // First throws if no adjacent state carries the shifted index.
            ulong timeShiftedStartIndex = blockade.StatesInBlockade.First().SampleIndex - sampleShift;
            TraceState startState = adjacentBlockadeStates.First(s => s.SampleIndex == timeShiftedStartIndex); // started earlier to get the correct baseline value
            _rawBaselineSignal_nA = startState.RawBaselineSignal_nA; // nA
            _rawAverageNoise_nA = startState.RawAverageNoiseSignal_nA;

            // excludes last and first state
            TraceState peakState = blockade.StatesInBlockade.Where(s => s != blockade.StatesInBlockade.First() && s != blockade.StatesInBlockade.Last()).MaxBy(x => Math.Abs(x.Residual_nA));
            ulong timeShiftedPeakIndex = peakState.SampleIndex - sampleShift;
            // range of samples around peak of blockade, in between those samples the maximum peak should be found
            ulong statesAroundPeak = 2;
            // Searches the adjacent states within ±2 samples of the shifted peak index for the
            // largest absolute raw residual. This way the raw maximum is found even when it sits
            // up to two samples off the shifted filtered peak.
            TraceState peakStateRaw = adjacentBlockadeStates.Where(s => s.SampleIndex >= timeShiftedPeakIndex - statesAroundPeak && s.SampleIndex <= timeShiftedPeakIndex + statesAroundPeak).MaxBy(x => Math.Abs(x.RawResidual_nA));
             
            // Amplitude keeps the residual's sign but shrinks its magnitude by the local raw
            // average noise. Example: a raw residual of −1.5 nA with noise 0.2 nA gives −1.3 nA.
            _initialGuessAmplitude_nA = Math.Sign(peakStateRaw.RawResidual_nA) * (Math.Abs(peakStateRaw.RawResidual_nA) - peakStateRaw.RawAverageNoiseSignal_nA);
            _initialGuessPeakTime_s = peakStateRaw.RawSampleTime_s;

            double fwhmFactorIdeal = 0.346;
            // Example: initialFwhm_s of 2e-4 s halves to 1e-4 s, which the factor 0.346 turns into
            // a starting gamma of 3.46e-5 s.
            double fwhm_s = initialFwhm_s / 2;

            _initialGuessGamma_s = fwhm_s * fwhmFactorIdeal;

            // extract times and residuals, which are used at the fitting process
            times = new double[adjacentBlockadeStates.Count];
            residuals = new double[adjacentBlockadeStates.Count];
            for (int i = 0; i < adjacentBlockadeStates.Count; i++) {
                TraceState state = adjacentBlockadeStates[i];
                times[i] = state.RawSampleTime_s;
                residuals[i] = state.RawResidual_nA;
            }
            _initialGuessOffset_nA = 0;

        }

        /// <summary>
        /// Returns true only when the minimiser finished without an exception and used fewer
        /// iterations than its cap.
        /// </summary>
        public bool Characterise(BlockadeCommon blockade, double initialFwhm_s, uint sampleShift) {       
            // Fit a Lorentzian shape to the detected blockade using the Levenberg-Marquardt algorithm in C#.

            // Reset output parameters
            _fittingSuccess = true;
            // Flags are reset here because the instance carries state over from the previous
            // blockade.
            _maximumIterationExeeded = false;

            // Extract sample times and residuals and calculate the initial guess
            _calculateInitialGuess(blockade, initialFwhm_s, sampleShift, out double[] t, out double[] r);

            // The last argument caps the minimiser at 200 iterations; the check after the fit
            // compares the reported count against this cap.
            LevenbergMarquardtMinimizer minimizer = new LevenbergMarquardtMinimizer(1E-3, 1.49E-8, 1E-12, 1.49E-8, 200);

            // Convert to math.net vector
            var sampleTime = Vector<double>.Build.DenseOfArray(t);
            var sampleRadii = Vector<double>.Build.DenseOfArray(r);

            // Set initial parameter guesses
            // Parameter vector p is defind as follows:
            // p[0] = y0 (offset), p[1] = A (amplitude), p[2] = x0_s (peak time), p[3] = gamma_s (fwhm initial guess)
            var parametersGuess = Vector<double>.Build.DenseOfArray(new[] { _initialGuessOffset_nA, _initialGuessAmplitude_nA, _initialGuessPeakTime_s, _initialGuessGamma_s });
            try {
                // The objective pairs the model and its analytic Jacobian with the observed times
                // and raw residuals; the minimiser reduces the squared difference between them.
                var objectiveFunc = ObjectiveFunction.NonlinearModel(
                    _lorentzianVectors, _jacobian, sampleTime, sampleRadii
                );

                // Find the parameter values that minimize the objective function
                var result = minimizer.FindMinimum(objectiveFunc, parametersGuess);

                // Get the fitted parameters
                var finalParams = result.MinimizingPoint;
                _curveFittedOffset_nA = finalParams[0];
                _curveFittedAmplitude_nA = finalParams[1];
                _curveFittedPeakTime_s = finalParams[2];
                // Gamma enters the model only squared, so the minimiser may end on a negative
                // value; the absolute value keeps the reported widths positive.
                _curveFittedGamma_s = Math.Abs(result.MinimizingPoint[3]);
                _iterationCount = result.Iterations;
            } catch {
                _fittingSuccess = false;
            }
            // Reaching the cap counts as failure even when parameters were produced. Example: 200
            // iterations against the cap of 200 makes Characterise return false.
            _maximumIterationExeeded = _iterationCount >= minimizer.MaximumIterations;

            return _fittingSuccess && !_maximumIterationExeeded;
        }

        /// <summary>
        /// Appends one row with the last fit's results to the CSV file, writing a header row only
        /// when the file is new.
        /// </summary>
        public void ExportCsv(BlockadeCommon blockade, string filePath, int blockadeId) {
            List<dynamic> csvOutputRecords = new List<dynamic>();

            // CsvHelper takes the column names from the properties set below. Renaming one
            // therefore changes the header and misaligns rows appended to an existing file.
            dynamic outputRecord = new ExpandoObject();
            outputRecord.BlockadeId = blockadeId;
            outputRecord.FittingSucces = _fittingSuccess;
            outputRecord.MaxIterationsExeeded = _maximumIterationExeeded;
            outputRecord.BaseLine_nA = _rawBaselineSignal_nA;
            outputRecord.AverageNoise_nA = _rawAverageNoise_nA;
            outputRecord.Iterations = _iterationCount;
            outputRecord.PeakTime_s = _curveFittedPeakTime_s;
            outputRecord.Amplitude_nA = _curveFittedAmplitude_nA;
            outputRecord.Gamma_s = _curveFittedGamma_s;
            outputRecord.Offset_nA = _curveFittedOffset_nA;

            csvOutputRecords.Add(outputRecord);

            // Existence is checked before File.Open in Append mode creates the file, so the first
            // call writes a header and later calls append bare rows. The invariant culture keeps
            // the decimal separator a dot.
            CsvConfiguration csvConfig = new CsvConfiguration(CultureInfo.InvariantCulture) {
                HasHeaderRecord = !File.Exists(filePath)
            };

            // fileStream locks the file while writing, csvWriter is in charge of creating csv content
            using (FileStream fileStream = File.Open(filePath, FileMode.Append))
            using (StreamWriter streamWriter = new StreamWriter(fileStream))
            using (CsvWriter csvWriter = new CsvWriter(streamWriter, csvConfig, false)) {
                // Disposing the three writers flushes the row and closes the file before the
                // method returns.
                csvWriter.WriteRecords(csvOutputRecords);
            }         
        }

        /// <summary>
        /// Draws the raw and filtered traces, the thresholds, the fit window and both Lorentzian
        /// curves for one blockade. The figure is saved as blockade{id}.png in the given folder.
        /// </summary>
        public void Plot(BlockadeCommon blockade, string plotFolderPath, int blockadeId, double timeShift, uint sampleShift) {
            List<TraceState> adjacentBlockadeStates = new List<TraceState>();
            adjacentBlockadeStates.AddRange(blockade.StatesBeforeBlockade);
            adjacentBlockadeStates.AddRange(blockade.StatesInBlockade);
            adjacentBlockadeStates.AddRange(blockade.StatesAfterBlockade);

            double[] rawAllTimes_s = new double[adjacentBlockadeStates.Count];
            double[] rawAllSignals_nA = new double[adjacentBlockadeStates.Count];
            double[] rawAllBaseline = new double[adjacentBlockadeStates.Count];
            double[] rawAllBaseLineMinusTreholdFactorSigma = new double[adjacentBlockadeStates.Count];
            double[] allBaseLineMinusTreholdFactorSigma = new double[adjacentBlockadeStates.Count];
            double[] rawAllResiduals_nA = new double[adjacentBlockadeStates.Count];
            double[] allTimes_s = new double[adjacentBlockadeStates.Count];
            double[] allResiduals_nA = new double[adjacentBlockadeStates.Count];
            double[] allSignals_nA = new double[adjacentBlockadeStates.Count];

            for (int i = 0; i < adjacentBlockadeStates.Count; i++) {
                var state = adjacentBlockadeStates[i];
                rawAllTimes_s[i] = state.RawSampleTime_s;
                rawAllSignals_nA[i] = state.RawSignal_nA;
                rawAllBaseline[i] = state.RawBaselineSignal_nA;
                // Both threshold lines sit the chosen number of noise units below a baseline, one
                // from the raw values and one from the filtered values. Both are drawn on raw
                // times.
                rawAllBaseLineMinusTreholdFactorSigma[i] = state.RawBaselineSignal_nA - _timesSigmaThreshold * state.RawAverageNoiseSignal_nA;
                allBaseLineMinusTreholdFactorSigma[i] = state.BaselineSignal_nA - _timesSigmaThreshold * state.AverageNoiseSignal_nA;

                allTimes_s[i] = state.SampleTime_s;
                rawAllResiduals_nA[i] = state.RawResidual_nA;
                allResiduals_nA[i] = state.RawResidual_nA;
                allSignals_nA[i] = state.Signal_nA;
            }
            var allTimes_s2 = new double[adjacentBlockadeStates.Count];
            for (int i = 0; i < adjacentBlockadeStates.Count; i++) {
                // Filtered sample times are moved back by twice timeShift before plotting; the
                // detected-interval markers below use the same shift.
                allTimes_s2[i] = adjacentBlockadeStates[i].SampleTime_s - 2 * timeShift;
            }

            double[] rawInBlockadeTimes_s = new double[blockade.StatesInBlockade.Count()];
            double[] inBlockadeTimes_s = new double[blockade.StatesInBlockade.Count()];
            double[] inBlockadeSignals_nA = new double[blockade.StatesInBlockade.Count()];
            for (int i = 0; i < blockade.StatesInBlockade.Count(); i++) {
                TraceState state = blockade.StatesInBlockade.ElementAt(i);
                rawInBlockadeTimes_s[i] = state.RawSampleTime_s;
                inBlockadeTimes_s[i] = state.SampleTime_s - 2 * timeShift;
                inBlockadeSignals_nA[i] = state.Signal_nA;
            }

            // Applies the same sample shift as the initial guess, so the fit window covers the raw
            // samples that match the detected interval.
            ulong timeShiftedStartIndex = blockade.StatesInBlockade.First().SampleIndex - sampleShift;
            ulong timeShiftedEndIndex = blockade.StatesInBlockade.Last().SampleIndex - sampleShift;
            var rawFittedBlockadeStatesPlusMinusSigma = adjacentBlockadeStates.Where(s => s.SampleIndex >= timeShiftedStartIndex && s.SampleIndex <= timeShiftedEndIndex);
            double[] rawFitXData = new double[rawFittedBlockadeStatesPlusMinusSigma.Count()];
            double[] rawFitYData = new double[rawFittedBlockadeStatesPlusMinusSigma.Count()];
            for (int i = 0; i < rawFittedBlockadeStatesPlusMinusSigma.Count(); i++) {
                TraceState state = rawFittedBlockadeStatesPlusMinusSigma.ElementAt(i);
                rawFitXData[i] = state.RawSampleTime_s;
                rawFitYData[i] = state.RawSignal_nA;
            }

            // The window's first baseline is added to every model value below, lifting the
            // residual-based curves onto the current axis. First throws if the window holds no
            // state.
            double rawBaseline_nA = rawFittedBlockadeStatesPlusMinusSigma.First().RawBaselineSignal_nA;                    
            double minTime_s = rawFitXData.First();
            double maxTime_s = rawFitXData.Last();
            // Number of points at which both Lorentzian curves are evaluated, between the window's
            // first and last raw time.
            int curveFitSamples = 2000;

            // plot lorentzian with initial guess and result from curve fitting
            var curveFitArgumentX = _getLinearSpacedArray(minTime_s, maxTime_s, curveFitSamples);
            double[] curveFitYInitialGuess = new double[curveFitArgumentX.Length];
            double[] curveFitYResultCurveFit = new double[curveFitArgumentX.Length];
            for (int i = 0; i < curveFitArgumentX.Length; i++) {
                // Each point is passed as a one-element vector through the same model used in the
                // fit. Example: a 10 nA baseline with fitted amplitude −2 nA and offset 0 gives 8
                // nA at the peak time.
                var p = Vector<double>.Build.DenseOfArray(new[] { _initialGuessOffset_nA, _initialGuessAmplitude_nA, _initialGuessPeakTime_s, _initialGuessGamma_s });
                var pResult = Vector<double>.Build.DenseOfArray(new[] { _curveFittedOffset_nA, _curveFittedAmplitude_nA, _curveFittedPeakTime_s, _curveFittedGamma_s });
                var x = Vector<double>.Build.DenseOfArray(new[] { curveFitArgumentX[i] });
                curveFitYInitialGuess[i] = _lorentzianVectors(p, x)[0] + rawBaseline_nA;
                curveFitYResultCurveFit[i] = _lorentzianVectors(pResult, x)[0] + rawBaseline_nA;
            }

            // create all subdirectories if needed
            if (!Path.Exists(plotFolderPath)) {
                Directory.CreateDirectory(plotFolderPath);
            }

            // create file name and combine it with the directory path
            string plotFile = Path.Combine(plotFolderPath, $"blockade{blockadeId}.png");

            // Add sample traces
            var plot = new ScottPlot.Plot();
            plot.Add.Scatter(
                rawAllTimes_s,
                rawAllSignals_nA,
                new ScottPlot.Color(0.6f, 0.78f, 1.00f)
            ).LegendText = "Raw trace";
            plot.Add.Scatter(
                rawAllTimes_s,
                rawAllBaseline,
                new ScottPlot.Color(0.55f, 0.55f, 0.55f)
            ).LegendText = "EWM baseline";
            plot.Add.Scatter(
                rawAllTimes_s,
                rawAllBaseLineMinusTreholdFactorSigma,
                Colors.Magenta
            ).LegendText = $"Raw Detection Threshold ({_timesSigmaThreshold} sigma)";
            plot.Add.Scatter(
                rawAllTimes_s,
                allBaseLineMinusTreholdFactorSigma,
                Colors.Black
            ).LegendText = $"Detection Threshold ({_timesSigmaThreshold} sigma)";
            plot.Add.Scatter(
                allTimes_s2,
                allSignals_nA,
                new ScottPlot.Color(0.85f, 0.00f, 0.55f)
            ).LegendText = "Bessel-filtered trace";
            plot.Add.Markers(
                rawFitXData,
                rawFitYData,
                MarkerShape.FilledCircle,
                6,
                new ScottPlot.Color(0.25f, 0.28f, 0.80f)
            ).LegendText = "Raw trace (fit window)";
            plot.Add.Markers(
                inBlockadeTimes_s,
                inBlockadeSignals_nA,
                MarkerShape.FilledCircle,
                8,
                Colors.Black
            ).LegendText = "Filtered trace (detected interval)";
            // This curve is evaluated from the initial-guess parameters, not the fitted ones.
            plot.Add.Scatter(
                curveFitArgumentX,
                curveFitYInitialGuess,
                new ScottPlot.Color(0.58f, 0.00f, 0.83f)
            ).LegendText = "Lorentzian fit";
            // Marks the guessed centre at baseline + A + offset. The two following markers sit at
            // x0 ± gamma, where the model falls to half its amplitude. Example: baseline 10 nA and
            // A −2 nA give a centre at 8 nA and half-height points at 9 nA.
            plot.Add.Marker(
                _initialGuessPeakTime_s,
                rawBaseline_nA + _initialGuessAmplitude_nA + _initialGuessOffset_nA,
                MarkerShape.FilledCircle,
                16,
                new ScottPlot.Color(0.58f, 0.00f, 0.83f)
            ).LegendText = "Initial guess (centre, half-height)";
            plot.Add.Marker(
                _initialGuessPeakTime_s + _initialGuessGamma_s,
                rawBaseline_nA + _initialGuessAmplitude_nA / 2 + _initialGuessOffset_nA,
                MarkerShape.FilledCircle,
                12,
                new ScottPlot.Color(0.58f, 0.00f, 0.83f)
            );
            plot.Add.Marker(
                _initialGuessPeakTime_s - _initialGuessGamma_s,
                rawBaseline_nA + _initialGuessAmplitude_nA / 2 + _initialGuessOffset_nA,
                MarkerShape.FilledCircle,
                12,
                new ScottPlot.Color(0.58f, 0.00f, 0.83f)
            );
            plot.Add.Scatter(
                curveFitArgumentX,
                curveFitYResultCurveFit,
                Colors.FireBrick
            ).LegendText = "Result lorentzian fit";
            // The same three markers, drawn for the fitted parameters.
            plot.Add.Marker(
                _curveFittedPeakTime_s,
                rawBaseline_nA + _curveFittedAmplitude_nA + _curveFittedOffset_nA,
                MarkerShape.FilledCircle,
                16,
                Colors.FireBrick
            ).LegendText = "Curve fitted result (centre, half-height)";
            plot.Add.Marker(
                _curveFittedPeakTime_s + _curveFittedGamma_s,
                rawBaseline_nA + _curveFittedAmplitude_nA / 2 + _curveFittedOffset_nA,
                MarkerShape.FilledCircle,
                12,
                Colors.FireBrick
            );
            plot.Add.Marker(
                _curveFittedPeakTime_s - _curveFittedGamma_s,
                rawBaseline_nA + _curveFittedAmplitude_nA / 2 + _curveFittedOffset_nA,
                MarkerShape.FilledCircle,
                12,
                Colors.FireBrick
            );

            plot.Legend.FontSize = 20;
            plot.Legend.Alignment = Alignment.LowerLeft;
            plot.Legend.BackgroundColor = plot.Legend.BackgroundColor.WithOpacity(0.5);
            plot.Axes.Bottom.Label.Text = "Time (s)";
            plot.Axes.Bottom.Label.FontSize = 20;
            plot.Axes.Left.Label.Text = "Current (nA)";
            plot.Axes.Left.Label.FontSize = 20;
            // The title shows the fields of the last characterisation, so it matches this blockade
            // only if Characterise ran for it just before.
            string plotTitle = $"Blockade {blockadeId} | Baseline = {_rawBaselineSignal_nA:N5} nA | Average Noise = {_rawAverageNoise_nA:N5} nA\n" +
                         $"Iterations = {_iterationCount} | Peak time = {_curveFittedPeakTime_s:N5} s | Amplitude = {_curveFittedAmplitude_nA:N5} nA | Gamma = {_curveFittedGamma_s:E5} s | Offset = {_curveFittedOffset_nA:N5} nA";
            plot.Title(plotTitle, 30);
            // The image is written at 2400 by 600 pixels.
            plot.SavePng(plotFile, 2400, 600);
        }

        /// <summary>
        /// Writes new start and end indices, duration, baseline, noise, amplitude and
        /// width-at-level entries from the last fit back into the blockade.
        /// </summary>
        public void Recalculate(BlockadeCommon blockade, uint sampleShift) {
            List<TraceState> adjacentBlockadeStates = new List<TraceState>();
            adjacentBlockadeStates.AddRange(blockade.StatesBeforeBlockade);
            adjacentBlockadeStates.AddRange(blockade.StatesInBlockade);
            adjacentBlockadeStates.AddRange(blockade.StatesAfterBlockade);

            // Shifted onto raw sample indices as in the initial guess; First and Last throw if no
            // adjacent state carries the index.
            ulong startSampleIndex = blockade.StatesInBlockade.First().SampleIndex - sampleShift;
            ulong endSampleIndex = blockade.StatesInBlockade.Last().SampleIndex - sampleShift;

            TraceState startState = adjacentBlockadeStates.First(s => s.SampleIndex == startSampleIndex);
            TraceState endState = adjacentBlockadeStates.Last(s => s.SampleIndex == endSampleIndex);

            double startTime_s = startState.RawSampleTime_s;
            double endTime_s = endState.RawSampleTime_s;

            double duration_s = endTime_s - startTime_s;
            double baseline_nA = startState.RawBaselineSignal_nA;
            // The noise here is the filtered average noise, while the baseline is the raw one.
            double averageNoise_nA = startState.AverageNoiseSignal_nA; // nA
            // Amplitude is stored as a magnitude, so downward and upward blockades both give
            // positive values.
            double amplitude_nA = Math.Abs(_curveFittedAmplitude_nA);

            List<FullWidthNthMaximumItemCommon> newFwNthMax = new List<FullWidthNthMaximumItemCommon>();
            // Produces levels 0.05 to 0.50 in steps of 0.05, then 0.60 to 0.90 in steps of 0.10.
            // The condition drops 55, 65, 75, 85 and 95, which leaves 14 entries.
            for (int i = 5; i < 100; i += 5) {
                if (i <= 50 || i % 10 != 5) {
                    float level = i / 100.0f;
                    // Solving g²/(dx²+g²) = level for dx gives the half width at that fraction of
                    // the peak. Example: level 0.5 gives gamma, so the full width is 2·gamma;
                    // level 0.2 gives sqrt(4)=2, so the full width is 4·gamma.
                    double halfWidth_s = Math.Abs(_curveFittedGamma_s) * Math.Sqrt((1 - level) / level);
                    double fullWidth_s = 2 * halfWidth_s;
                    double startTime_nthMax_s = _curveFittedPeakTime_s - halfWidth_s;
                    double endTime_nthMax_s = _curveFittedPeakTime_s + halfWidth_s;
                    newFwNthMax.Add(new FullWidthNthMaximumItemCommon(level, startTime_nthMax_s, fullWidth_s, endTime_nthMax_s));
                }
            }

            // Indices, duration and widths all come from the shifted raw samples and the fit,
            // replacing whatever the detection step stored.
            blockade.Update(startSampleIndex, endSampleIndex, duration_s, baseline_nA, averageNoise_nA, amplitude_nA, newFwNthMax);
        }
    }
}

using WelraVel.TraceAnalysis.DataStructures;

namespace WelraVel.TraceAnalysis.Helpers
{
    /// <summary>
    /// Baseline and noise estimates used while searching for blockades.
    /// </summary>
    public class DetectBlockadeStateCalculatorStrategy : IStateCalculatorStrategy
    {
        // Values used to keep the exponential moving average in check
        private static double _emaBeta = 0.9999;
        /// <summary>
        /// Alpha is 0.0001, so each new sample moves the average by a ten-thousandth of its
        /// difference from the average.
        /// </summary>
        private static double _emaAlpha = 1 - _emaBeta;
        
        // For testing different situations
        private static double _initialNoiseSignal_nA = 0.06;
        private static ulong _baselineCalculationForceTraceStartIndex = 30;

        public double CalculateBaseline(double previousBaselineSignal_nA, double newSampleSignal_nA,
            ulong currentSampleIndex)
        {
            // Index 0 seeds the baseline with the first sample.
            if (currentSampleIndex == 0)
                return newSampleSignal_nA;
            // Indices 1 to 30 use a plain cumulative mean. For example, at index 2 with a mean of
            // 1.0 and a sample of 4.0, the result is (2*1.0 + 4.0)/3 = 2.0. From index 31 on, the
            // EMA applies.
            if (currentSampleIndex <= _baselineCalculationForceTraceStartIndex)
            {
                // this is a normal average calculation (all samples count equally)
                return ((currentSampleIndex * previousBaselineSignal_nA) + newSampleSignal_nA) / (currentSampleIndex + 1);
            }

            // this is an exponential moving average calculation (recent samples count more than older ones)
            return _emaAlpha * newSampleSignal_nA + _emaBeta * previousBaselineSignal_nA;
        }

        public double CalculateAverageNoiseSignal(double currentBaselineSignal_nA, double previousAverageNoiseSignal_nA, 
            double currentSampleSignal_nA, ulong currentSampleIndex)
        {
            // Seeds the noise with 0.06 nA rather than zero.
            if (currentSampleIndex == 0)
                return _initialNoiseSignal_nA;

            // under ideal circumstances, this is the exponential moving average of the noise signal
            var sampleNoiseSignalSquare_nA = (currentSampleSignal_nA - currentBaselineSignal_nA) * (currentSampleSignal_nA - currentBaselineSignal_nA);
            var previousNoiseSignalSquare_nA = previousAverageNoiseSignal_nA * previousAverageNoiseSignal_nA;
            // Squares are averaged and then rooted, so this is an RMS average and the result is
            // never negative. For example, with a previous noise of 0.06 and a deviation of 1 nA,
            // the result is sqrt(0.0001 + 0.0036*0.9999), about 0.0608 nA.
            return Math.Sqrt(sampleNoiseSignalSquare_nA * _emaAlpha + previousNoiseSignalSquare_nA * _emaBeta);
        }
    }
}

/*
 * Freezes the baseline and noise estimates: both methods return the previous value unchanged and
 * ignore the new sample and index, so the estimates stay where they were when this strategy took
 * over.
 */
using WelraVel.TraceAnalysis.DataStructures;

namespace WelraVel.TraceAnalysis.Helpers
{
    public class InBlockadeStateCalculatorStrategy : IStateCalculatorStrategy
    {
        public double CalculateAverageNoiseSignal(double currentBaselineSignal_nA, double oldAverageNoiseSignal_nA, double currentSampleSignal_nA,
            ulong currentSampleIndex)
        {
            return oldAverageNoiseSignal_nA;
        }

        public double CalculateBaseline(double oldBaselineSignal_nA, double newSampleSignal_nA, ulong currentSampleIndex)
        {
            return oldBaselineSignal_nA;
        }
    }
}

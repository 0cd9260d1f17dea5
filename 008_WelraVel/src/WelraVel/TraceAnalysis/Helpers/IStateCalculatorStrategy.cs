/*
 * Declares the running updates of baseline and average noise, each computed from the previous
 * value, the current sample's signal and its index.
 */
namespace WelraVel.TraceAnalysis.Helpers
{
    public interface IStateCalculatorStrategy
    {
        double CalculateAverageNoiseSignal(double currentBaselineSignal_nA, double oldAverageNoiseSignal_nA,
            double currentSampleSignal_nA, ulong currentSampleIndex);

        double CalculateBaseline(double oldBaselineSignal_nA, double newSampleSignal_nA, ulong currentSampleIndex);
    }
}

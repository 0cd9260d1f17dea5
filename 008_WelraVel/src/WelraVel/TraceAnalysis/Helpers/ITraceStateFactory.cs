/*
 * Declares building trace states: the next one from a trace, or a batch from raw and filtered
 * samples with the batch start index and sample rate.
 */
using WelraVel.TraceAnalysis.DataStructures;

namespace WelraVel.TraceAnalysis.Helpers
{
    public interface ITraceStateFactory
    {
        TraceState CalculateNextState(ITrace trace);
        TraceState[] CreateFutureStatesFromSamples(float[] incomingSamples, float[] filteredSamples, ulong currentSampleBatchStartIndex, uint sampleRate_Hz);
    }
}

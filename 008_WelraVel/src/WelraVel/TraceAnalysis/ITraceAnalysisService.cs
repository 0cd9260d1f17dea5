/*
 * Declares the entry point: feed batches of raw samples and signal completion.
 */
namespace WelraVel.TraceAnalysis
{
    public interface ITraceAnalysisService
    {
        void ProcessBatch(float[] incomingSamples);
        void Complete();
    }
}

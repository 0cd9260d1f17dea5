/*
 * Creates the analysis modes a context switches between: detecting a blockade, tracking one from
 * its first state, and recalculating the trace for a target state.
 */
using WelraVel.TraceAnalysis.DataStructures;

namespace WelraVel.TraceAnalysis.Helpers
{
    public interface ITraceAnalysisModeFactory
    {
        ITraceAnalysisMode CreateDetectBlockadeMode(ITraceAnalysisContext context);
        ITraceAnalysisMode CreateInBlockadeMode(ITraceAnalysisContext context, TraceState firstStateInBlockade);
        ITraceAnalysisMode CreateRecalculateTraceMode(ITraceAnalysisContext context, TraceState targetState);
    }
}

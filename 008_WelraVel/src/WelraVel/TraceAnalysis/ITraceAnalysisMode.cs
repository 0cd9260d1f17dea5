/*
 * Declares one analysis mode: it updates trace state and may yield a detected blockade.
 */
using WelraVel.Blockade;
using WelraVel.TraceAnalysis.DataStructures;

namespace WelraVel.TraceAnalysis
{
    public interface ITraceAnalysisMode
    {
        bool TryExtractBlockade(ITrace trace, out BlockadeDetection blockadeDetection);
        void UpdateTraceState(ITrace trace);
    }
}

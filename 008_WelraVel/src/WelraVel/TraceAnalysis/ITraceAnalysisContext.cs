/*
 * Declares the shared context the analysis modes act on: updating the current state, trying to
 * find a blockade, collecting a given count of padding states before and after a blockade, and a
 * write-only CurrentMode for switching modes.
 */
using System.Collections.Generic;
using WelraVel.Blockade;
using WelraVel.TraceAnalysis.DataStructures;

namespace WelraVel.TraceAnalysis
{
    public interface ITraceAnalysisContext
    {
        void UpdateCurrentState(ITrace trace);
        bool TryFindBlockade(ITrace trace, out BlockadeDetection blockadeDetection);
        IEnumerable<TraceState> GetStatesBeforeBlockade(ITrace trace, TraceState blockadeBeginningState, uint paddingBeforeBlockade);
        IEnumerable<TraceState> GetStatesAfterBlockade(ITrace trace, TraceState blockadeEndingState, uint paddingAfterBlockade);
        ITraceAnalysisMode CurrentMode { set; }
    }
}

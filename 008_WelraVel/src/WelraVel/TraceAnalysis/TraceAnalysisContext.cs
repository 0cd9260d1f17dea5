/*
 * Holds the active analysis mode and forwards per-sample updates and blockade extraction to it.
 * Modes replace themselves by assigning CurrentMode, so each call goes to whichever mode the
 * previous step left in place. It also gathers the padding states on either side of a blockade by
 * walking back through the trace history.
 */
using WelraVel.Blockade;
using WelraVel.TraceAnalysis.DataStructures;
using WelraVel.TraceAnalysis.Helpers;

namespace WelraVel.TraceAnalysis
{
    public class TraceAnalysisContext : ITraceAnalysisContext
    {
        /// <summary>
        /// Outside code can only write this: modes set it to switch, but only the context calls
        /// into it.
        /// </summary>
        public ITraceAnalysisMode CurrentMode { private get; set; }

        public TraceAnalysisContext(ITraceAnalysisModeFactory traceAnalysisModeFactory)
        {
            // The context passes itself so that the created mode can later swap in its successor.
            CurrentMode = traceAnalysisModeFactory.CreateDetectBlockadeMode(this);
        }

        public void UpdateCurrentState(ITrace trace)
        {
            CurrentMode.UpdateTraceState(trace);
        }

        public bool TryFindBlockade(ITrace trace, out BlockadeDetection blockadeDetection)
        {
            return CurrentMode.TryExtractBlockade(trace, out blockadeDetection);
        }

        public IEnumerable<TraceState> GetStatesBeforeBlockade(ITrace trace, TraceState blockadeBeginningState,
            uint paddingBeforeBlockade)
        {
            var statesBeforeBlockade = new List<TraceState>();
            // go back the padding number of samples from the beginning of the blockade
            var stateBeforeBlockade = blockadeBeginningState;
            // Walks back one index at a time; for example, beginning 1000 with padding 30 collects
            // states 970 to 999.
            while (stateBeforeBlockade.SampleIndex > blockadeBeginningState.SampleIndex - paddingBeforeBlockade)
            {
                if (trace.TryGetPreviousState(stateBeforeBlockade.SampleIndex - 1, out stateBeforeBlockade))
                {
                    // Inserting at the front keeps the result in ascending sample order.
                    statesBeforeBlockade.Insert(0, stateBeforeBlockade);
                }
                else
                {
                    // the state is not in the trace history - should not happen
                    throw new InvalidOperationException("Beginning of blockade not in trace history");
                }
            }

            return statesBeforeBlockade;
        }

        public IEnumerable<TraceState> GetStatesAfterBlockade(ITrace trace, TraceState blockadeEndingState,
            uint paddingAfterBlockade)
        {
            var statesAfterBlockade = new List<TraceState>();
            var currentState = trace.CurrentState;
            // go back from the current state to the end of the blockade
            var stateAfterBlockade = currentState;
            // Collects every state after the blockade end, up to but not including the current
            // state. With end 1000 and current 1021 that is 1001 to 1020, so the caller's timing
            // decides how many states come back.
            while (stateAfterBlockade.SampleIndex > blockadeEndingState.SampleIndex + 1)
            {
                if (trace.TryGetPreviousState(stateAfterBlockade.SampleIndex - 1, out stateAfterBlockade))
                {
                    statesAfterBlockade.Insert(0, stateAfterBlockade);
                }
                else
                {
                    // the state is not in the trace history - should not happen
                    throw new InvalidOperationException("Beginning of blockade not in trace history");
                }
            }

            return statesAfterBlockade;
        }
    }
}

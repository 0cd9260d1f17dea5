/*
 * Replays the trace after a rejected blockade with normal state updates and reports no blockades.
 * This continues until the current sample index passes the target and the residual sign flips
 * between the previous and current state; then it restores detection mode.
 */
using WelraVel.TraceAnalysis.DataStructures;
using WelraVel.Blockade;
using WelraVel.TraceAnalysis.Helpers;


namespace WelraVel.TraceAnalysis.TraceAnalysisModes
{
    public class RecalculateTraceMode : ITraceAnalysisMode
    {
        private ITraceAnalysisModeFactory _traceModeFactory;
        private ITraceStateFactory _traceStateFactory;
        private ITraceAnalysisContext _context;
        private ulong _targetSampleIndex;

        private bool _residualSignFlipped(ITrace trace)
        {
            // The product must be strictly negative, so a zero residual on either side does not
            // count as a flip.
            return trace.PreviousState.Residual_nA * trace.CurrentState.Residual_nA < 0;
        }

        public RecalculateTraceMode(ITraceAnalysisModeFactory modeFactory, 
            ITraceStateFactory traceStateFactory,
            ITraceAnalysisContext context,
            ulong targetSampleIndex)
        {
            _traceModeFactory = modeFactory;
            _traceStateFactory = traceStateFactory;
            _context = context;
            _targetSampleIndex = targetSampleIndex;
        }

        public bool TryExtractBlockade(ITrace trace, out BlockadeDetection? blockadeDetection)
        {

            blockadeDetection = null;
            return false;
        }

        public void UpdateTraceState(ITrace trace)
        {
            var sample = _traceStateFactory.CalculateNextState(trace);

            trace.UpdateCurrentState(sample);
            // Flips at or before the target are ignored. For example, with target 5000 a flip at
            // 4900 keeps this mode, and the first flip after 5000 ends it.
            if (trace.CurrentState.SampleIndex > _targetSampleIndex && _residualSignFlipped(trace))
            {
                // switch against to blockade detection mode
                _context.CurrentMode = _traceModeFactory.CreateDetectBlockadeMode(_context);
            }
        }
    }
}

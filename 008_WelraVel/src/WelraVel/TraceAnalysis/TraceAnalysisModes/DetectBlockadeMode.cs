/*
 * The default mode: each update computes the next state with the state factory and makes it
 * current, and each extraction attempt asks the detection strategy whether the trace is in a
 * blockade. On a hit, it finds where the blockade started, rewinds the trace and hands control to
 * an in-blockade mode seeded with that state. It never reports a detection itself.
 */
using WelraVel.TraceAnalysis.DataStructures;
using WelraVel.Blockade;
using WelraVel.TraceAnalysis.Helpers;

namespace WelraVel.TraceAnalysis.TraceAnalysisModes
{
    public class DetectBlockadeMode : ITraceAnalysisMode
    {
        private ITraceAnalysisContext _context;
        private IBlockadeDetectionStrategy _blockadeDetectionStrategy;
        private ITraceAnalysisModeFactory _modeFactory;
        private ITraceStateFactory _traceSampleStateFactory;

        public DetectBlockadeMode(ITraceAnalysisContext context, 
            IBlockadeDetectionStrategy blockadeDetectionStrategy,
            ITraceAnalysisModeFactory modeFactory,
            ITraceStateFactory traceSampleStateFactory)
        {
            _context = context;
            _blockadeDetectionStrategy = blockadeDetectionStrategy;
            _modeFactory = modeFactory;
            _traceSampleStateFactory = traceSampleStateFactory;
        }

        public bool TryExtractBlockade(ITrace trace, out BlockadeDetection? blockadeDetection)
        {
            if (_blockadeDetectionStrategy.InBlockade(trace))
            {
                // set mode to InBlockadeMode
                var firstInBlockadeState = _blockadeDetectionStrategy.FindBeginningOfBlockade(trace);
                // With BlockadeDetectionStrategy, the search stops on the latest earlier state
                // whose residual no longer shares the current sign. The state one index later is
                // the first with the blockade sign; for example, found 100 gives a rewind to 101.
                var blockadeBeginningState = trace.GetPreviousState(firstInBlockadeState.SampleIndex + 1);
                trace.Rewind(blockadeBeginningState);
               
                _context.CurrentMode = _modeFactory.CreateInBlockadeMode(_context, firstInBlockadeState);
            }

            blockadeDetection = null;
            return false;
        }

        public void UpdateTraceState(ITrace trace)
        {
            var nextState = _traceSampleStateFactory.CalculateNextState(trace);
            trace.UpdateCurrentState(nextState);
            
        }
    }
}

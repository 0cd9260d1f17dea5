/*
 * Collects the states of a blockade in progress: each update computes the next state, appends it
 * to the list and makes it current. Once the strategy reports the end, the list becomes a
 * detection and detection mode resumes. If the list instead grows too long, a recalculation mode
 * is set up with the current state and the trace is rewound to the list's first state.
 */
using WelraVel.TraceAnalysis.DataStructures;
using WelraVel.Blockade;
using System.Runtime.InteropServices;
using WelraVel.TraceAnalysis.Helpers;

namespace WelraVel.TraceAnalysis.TraceAnalysisModes
{
    public class InBlockadeMode : ITraceAnalysisMode
    {
        private ITraceAnalysisContext _context;
        private IBlockadeDetectionStrategy _blockadeDetectionStrategy;
        private IBlockadeDetectionFactory _blockadeFactory;
        private ITraceStateFactory _traceStateFactory;
        private ITraceAnalysisModeFactory _traceModeFactory;

        /// <summary>
        /// Starts with the state handed over by detection mode and gains one entry per update. Its
        /// count is what the end and length checks inspect.
        /// </summary>
        protected List<TraceState> _statesInBlockade;

        public InBlockadeMode(ITraceAnalysisContext context, 
            IBlockadeDetectionStrategy blockadeDetectionStrategy, 
            IBlockadeDetectionFactory blockadeFactory, 
            ITraceStateFactory traceSampleStateFactory,
            ITraceAnalysisModeFactory traceModeFactory,
            TraceState firstStateInBlockade)
        {
            _context = context;
            _blockadeDetectionStrategy = blockadeDetectionStrategy;
            _blockadeFactory = blockadeFactory;
            _traceStateFactory = traceSampleStateFactory;
            _traceModeFactory = traceModeFactory;
            _statesInBlockade = new List<TraceState>(1);
            // Sets the count to 1 and writes the only slot through a span, leaving a list that
            // holds exactly firstStateInBlockade.
            CollectionsMarshal.SetCount(_statesInBlockade, 1);
            var collection = CollectionsMarshal.AsSpan(_statesInBlockade);
            collection[0] = firstStateInBlockade;
        }
        
        public bool TryExtractBlockade(ITrace trace, out BlockadeDetection? blockadeDetection)
        {
            // a blockade is detected
            if (_blockadeDetectionStrategy.BlockadeEnded(trace, _statesInBlockade))
            {
                // With BlockadeDetectionStrategy, the list at this point also holds the current
                // state, whose residual has just flipped sign against the previous one.
                blockadeDetection = _blockadeFactory.CreateBlockadeDetection(_statesInBlockade);

                // set mode to DetectBlockadeMode
                _context.CurrentMode = _traceModeFactory.CreateDetectBlockadeMode(_context);

                return true;
            }
            //the blockade might not have ended, but it is long enough to be a false positive
            if (_blockadeDetectionStrategy.BlockadeTooLong((uint)_statesInBlockade.Count,trace.SampleRate_Hz))
            {
                // set mode to RecalculateTraceMode
                _context.CurrentMode = _traceModeFactory.CreateRecalculateTraceMode(_context, trace.CurrentState);
                // go back to start of what was assumed being a blockade
                trace.Rewind(_statesInBlockade[0]);
            }

            // Reached both when the blockade continues and when it was judged too long. With
            // BlockadeDetectionStrategy, too long means the count divided by the sample rate is at
            // least 0.01, for example 2500 states at 250 kHz.
            blockadeDetection = null;
            return false;
        }

        public void UpdateTraceState(ITrace trace)
        {
             var nextState = _traceStateFactory.CalculateNextState(trace);
             _statesInBlockade.Add(nextState);
             trace.UpdateCurrentState(nextState);
        }
    }
}

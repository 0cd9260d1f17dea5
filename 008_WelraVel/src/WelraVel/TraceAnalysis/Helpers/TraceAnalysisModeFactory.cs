/*
 * Builds the analysis modes, giving each one new detection and state-calculation strategy objects
 * made from the time shift and thresholds stored here. The factory passes itself to every mode, so
 * a mode can ask it for the next mode when the analysis changes phase.
 */
using WelraVel.TraceAnalysis.DataStructures;
using WelraVel.TraceAnalysis.TraceAnalysisModes;
using WelraVel.Blockade;

namespace WelraVel.TraceAnalysis.Helpers
{
    public class TraceAnalysisModeFactory : ITraceAnalysisModeFactory
    {
        private double _timeShift;
        private double _secondsThreshold;
        private double _timesSigmaThreshold;


        public TraceAnalysisModeFactory(double timeShift, double secondsThreshold, double timesSigmaThreshold)
        {
            _timeShift = timeShift;
            _secondsThreshold = secondsThreshold;
            _timesSigmaThreshold = timesSigmaThreshold;
        }

        public ITraceAnalysisMode CreateDetectBlockadeMode(ITraceAnalysisContext context)
        {
            // Detection uses DetectBlockadeStateCalculatorStrategy to work out baselines while
            // searching for blockades.
            DetectBlockadeMode mode = new DetectBlockadeMode(context, new BlockadeDetectionStrategy(_secondsThreshold, _timesSigmaThreshold), this,
                new TraceStateFactory(new DetectBlockadeStateCalculatorStrategy(), _timeShift));
            return mode;
        }

        public ITraceAnalysisMode CreateInBlockadeMode(ITraceAnalysisContext context, TraceState firstStateInBlockade)
        {
            // Unlike detection, this mode works out states with InBlockadeStateCalculatorStrategy
            // and also receives a BlockadeDetectionFactory and the state where the blockade began.
            InBlockadeMode mode = new InBlockadeMode(context, new BlockadeDetectionStrategy(_secondsThreshold, _timesSigmaThreshold),
                new BlockadeDetectionFactory(), new TraceStateFactory(new InBlockadeStateCalculatorStrategy(), _timeShift), this, firstStateInBlockade);
            return mode;
        }

        public ITraceAnalysisMode CreateRecalculateTraceMode(ITraceAnalysisContext context, TraceState targetState)
        {
            // Recalculation uses the detection state strategy and keeps only the target state's
            // sample index, not the state itself.
            RecalculateTraceMode mode = new RecalculateTraceMode(this, new TraceStateFactory(new DetectBlockadeStateCalculatorStrategy(), _timeShift),
                context, targetState.SampleIndex);
            return mode;
        }
    }
}

/*
 * Builds a trace analysis service and all its collaborators from fixed settings plus the sample
 * rate and device type. The cutoff fixes a time shift, the time shift fixes a sample shift in
 * samples, and padding plus shift fix the trace's sample delay. The shift is checked against the
 * padding before anything is built.
 */
using WelraVel.Blockade;
using WelraVel.Recording;
using WelraVel.TraceAnalysis.DataStructures;
using WelraVel.TraceAnalysis.Helpers;

namespace WelraVel.TraceAnalysis
{
    public class TraceAnalysisServiceFactory
    {
        private int _stateCapacity = 50000;
        private double _secondsThreshold = 0.001;
        private double _timesSigmaThreshold = 5.0;
        private uint _padding = 25;
        public uint Cutoff_Hz{get; private set;}
        
        public ITraceAnalysisService CreateTraceAnalysisService(RecordingCommon recording, uint sampleFrequency_Hz, string deviceType)
        {
            Cutoff_Hz = 20000;
            // 0.97394 / 20000 is about 48.7 microseconds.
            var timeShift = 0.97394 / Cutoff_Hz;
            var sampleShift= _calculateSampleShift(sampleFrequency_Hz, timeShift);
            var delay = 5;
            // At 100 kHz the shift rounds 4.87 to 5, giving 25 + 5 + 5 = 35.
            var sampleDelay = (int)(_padding + sampleShift) + delay;
            
            //Context & Factories
            var traceAnalysisContext = new TraceAnalysisContext(new TraceAnalysisModeFactory(timeShift, _secondsThreshold, _timesSigmaThreshold));
            var traceStateFactory = new TraceStateFactory(new DetectBlockadeStateCalculatorStrategy(), timeShift);
            var traceFactory = new TraceFactory(sampleDelay, _stateCapacity, _stateCapacity, sampleFrequency_Hz, timeShift);
            var trace = traceFactory.CreateTrace();
            var sampleFilter = new SampleFilter(sampleFrequency_Hz, Cutoff_Hz);
            var blockadeValidationStrategy = new BlockadeValidationStrategy(deviceType);
            var blockadeFactory = new BlockadeFactory();
            var blockadeCharacteriser = new BlockadeCharacteriser(sampleFrequency_Hz, _timesSigmaThreshold);

            return new TraceAnalysisService(traceAnalysisContext, recording, traceStateFactory, trace, sampleFilter, 
                blockadeValidationStrategy, blockadeFactory, blockadeCharacteriser, timeShift, _padding, sampleShift);
        }

        private uint _calculateSampleShift(uint sampleRate_Hz, double timeShift)
        {
            var timeForASampleShift_s = timeShift;
            var sampleShift = (uint)Math.Round(sampleRate_Hz * timeForASampleShift_s);
            // The shift exceeds 25 from about 524 kHz upward. This check keeps padding minus shift
            // from wrapping in the service's uint arithmetic.
            if (sampleShift > _padding)
            {
                throw new ArgumentException(
                    "High sample rates needs more padding.");
            }
            return sampleShift;
        }
    }
}

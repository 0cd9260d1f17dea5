/*
 * Creates empty Trace instances whose three buffers are sized by the capacities given to the
 * constructor, using the same sample rate and time shift every time.
 */
using WelraVel.TraceAnalysis.DataStructures;

using CircularBuffer;

using WelraVel;

namespace WelraVel.TraceAnalysis.Helpers
{
    public class TraceFactory
    {
        private int _extraPastStateCapacity;

        private int _pastStateCapacity;
        private int _futureStateCapacity;

        private uint _sampleRate_Hz;

        private double _timeShift;

        public TraceFactory(int extraPastStateCapacity, int pastStateCapacity, int futureStateCapacity, uint sampleRate_Hz, double timeShift)
        {
            _extraPastStateCapacity = extraPastStateCapacity;

            _pastStateCapacity = pastStateCapacity;
            _futureStateCapacity = futureStateCapacity;

            _sampleRate_Hz = sampleRate_Hz;

            _timeShift = timeShift;

        }

        public ITrace CreateTrace()
        {
            CircularBuffer<TraceState> extraPastStates = new CircularBuffer<TraceState>(_extraPastStateCapacity);
            CircularBuffer<TraceState> pastStates = new CircularBuffer<TraceState>(_pastStateCapacity);
            CircularBuffer<TraceState> futureStates = new CircularBuffer<TraceState>(_futureStateCapacity);

            // A zero-valued state at sample index 0 serves as both current and previous, giving
            // the first baseline calculation a starting value.
            TraceState nextState = new TraceState(0, 0, 0, 0, 0, 0, 0, _sampleRate_Hz, _timeShift);

            // NextState starts as null, so the first AppendFutureStates call, made while the
            // future queue is empty, sets it.
            return new Trace(extraPastStates, pastStates, futureStates, nextState, nextState, null, _sampleRate_Hz);
        }

        
    }
}

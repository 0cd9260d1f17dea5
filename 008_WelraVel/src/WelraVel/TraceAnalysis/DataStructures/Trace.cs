/*
 * Sliding window over a stream of trace states, split into past, future and an overflow of older
 * past states. AppendFutureStates queues new states; UpdateCurrentState moves the front future
 * state into the past, and Rewind moves past states back to the front of the future so they can be
 * processed again. CurrentState, PreviousState and NextState always mirror the ends of the two
 * main buffers. Lookups by sample index assume each buffer holds consecutive sample indices, so
 * states must be added strictly in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CircularBuffer;

namespace WelraVel.TraceAnalysis.DataStructures
{
    public class Trace : ITrace
    {
        private CircularBuffer<TraceState> _extraPastStates;

        protected CircularBuffer<TraceState> _pastStates;
        protected CircularBuffer<TraceState> _futureStates;


        /// <summary>
        /// Relies on consecutive indices in the past buffer: if the front holds sample 100, sample
        /// 103 sits at position 3.
        /// </summary>
        private int _sampleIndexToStateHistoryIndex(ulong sampleIndex)
        {
            int index = (int)(sampleIndex - _pastStates.Front().SampleIndex);

            return index;
        }

        public TraceState NextState
        {
            get;
            private set;
        }

        public TraceState CurrentState
        {
            get;
            private set;
        }

        public TraceState PreviousState
        {
            get;
            private set;
        }

        public uint SampleRate_Hz
        {
            get;
            private set;
        }

        /// <summary>
        /// Constructor function for a <see cref="Trace"/>.
        /// </summary>
        /// <param name="extraPastStates">Buffer for states that dropped out of the past states.</param>
        /// <param name="pastStates">Buffer of past states to remember.</param>
        /// <param name="futureStates">Buffer of future states.</param>
        /// <param name="currentState">The current state.</param>
        /// <param name="previousState">The previous state.</param>
        /// <param name="nextState">The next state.</param>
        /// <param name="sampleRate_Hz">The sample rate of the recording.</param>
        public Trace(CircularBuffer<TraceState> extraPastStates, CircularBuffer<TraceState> pastStates, CircularBuffer<TraceState> futureStates, TraceState currentState, TraceState previousState, TraceState nextState, uint sampleRate_Hz)
        {
            _extraPastStates = extraPastStates;
            _pastStates = pastStates;
            _futureStates = futureStates;

            CurrentState = currentState;

            PreviousState = previousState;
            NextState = nextState;

            SampleRate_Hz = sampleRate_Hz;
        }

        public bool TryGetPreviousState(ulong sampleIndex, out TraceState state)
        {
            // The main past buffer is searched first; the overflow buffer is used only for indices
            // outside its range.
            if (sampleIndex >= _pastStates.Front().SampleIndex && sampleIndex <= _pastStates.Back().SampleIndex)
            {
                int index = _sampleIndexToStateHistoryIndex(sampleIndex);
                state = _pastStates[index];

                return true;
            }
            else if(!_extraPastStates.IsEmpty && sampleIndex >= _extraPastStates.Front().SampleIndex && sampleIndex <= _extraPastStates.Back().SampleIndex)
            {
                // Uses the same consecutive-index offset as the main buffer, counted from the
                // front of the overflow buffer.
                int index = (int)(sampleIndex - _extraPastStates.Front().SampleIndex);
                state = _extraPastStates[index];

                return true;
            }

            state = null;
            return false;
        }

        public TraceState GetPreviousState(ulong sampleIndex)
        {
            if (!TryGetPreviousState(sampleIndex, out var state))
            {
                throw new InvalidOperationException("no previous state corresponding to sampleIndex");
            }

            return state;
        }

        public void AppendFutureStates(IEnumerable<TraceState> latestStates)
        {
            int latestStatesCount = latestStates.Count();

            // The whole batch is rejected rather than partly added: with capacity 10 and 7 queued
            // states, at most 3 can be appended.
            if (latestStatesCount > _futureStates.Capacity - _futureStates.Size)
            {
                throw new InvalidOperationException("future states buffer does not have sufficient space to add latestStates");
            }

            // A non-empty queue already has its front as NextState, so NextState changes only when
            // the queue starts empty.
            if (_futureStates.IsEmpty)
            {
                NextState = latestStates.First();
            }

            foreach (var state in latestStates)
            {
                _futureStates.PushBack(state);
            }
        }

        public void Rewind(TraceState pastState)
        {
            // The target must leave two past states behind, since it becomes NextState and the two
            // states before it become current and previous. With the front at sample 100, the
            // earliest allowed target is 102, which leaves 101 as current and 100 as previous.
            if (pastState.SampleIndex <= _pastStates.Front().SampleIndex + 1 || pastState.SampleIndex > _pastStates.Back().SampleIndex)
            {
                throw new InvalidOperationException("pastState is either not in the past or too far back in the past");
            }

            // States are moved newest first onto the front of the future queue, so their order
            // stays ascending.
            while (_pastStates.Back().SampleIndex >= pastState.SampleIndex)
            {
                _futureStates.PushFront(_pastStates.Back());
                _pastStates.PopBack();
            }

            NextState = _futureStates.Front();
            CurrentState = _pastStates.Back();
            PreviousState = _pastStates[_sampleIndexToStateHistoryIndex(CurrentState.SampleIndex - 1)];
        }

        public void UpdateCurrentState(TraceState updateState)
        {
            if (_futureStates.IsEmpty)
            {
                throw new InvalidOperationException("Cannot update because updateState is not a known future state");
            }

            // States must be advanced one at a time in sample order; any state other than the
            // queued front is refused.
            if(NextState == null || updateState.SampleIndex != NextState.SampleIndex)
            {
                throw new ArgumentException("Cannot update because updateState is not the next state");
            }
            _futureStates.PopFront();

            // When the past buffer is full, its oldest state is copied to the overflow buffer so
            // it can still be looked up after the new state is added.
            if (_pastStates.IsFull)
            {
                _extraPastStates.PushBack(_pastStates.Front());
            }

            _pastStates.PushBack(updateState);


            PreviousState = CurrentState;
            CurrentState = updateState;
            // NextState becomes null when nothing is queued, which makes the next
            // UpdateCurrentState call throw until more states are appended.
            NextState = (_futureStates.IsEmpty) ? null : _futureStates.Front();
        }
    }
}

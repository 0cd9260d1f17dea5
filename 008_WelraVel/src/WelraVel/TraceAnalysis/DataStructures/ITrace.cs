/*
 * Declares access to a sequence of trace states around a current position: previous, current and
 * next states, the sample rate, appending states ahead, looking up past states by sample index,
 * and rewinding to a past state.
 */
using System.Collections.Generic;

namespace WelraVel.TraceAnalysis.DataStructures
{
    public interface ITrace
    {
        TraceState NextState { get; }
        TraceState CurrentState { get; }
        TraceState PreviousState { get; }
        uint SampleRate_Hz { get; }
        void AppendFutureStates(IEnumerable<TraceState> latestStates);
        bool TryGetPreviousState(ulong sampleIndex, out TraceState state);
        void Rewind(TraceState pastState);
        void UpdateCurrentState(TraceState currentState);
        TraceState GetPreviousState(ulong sampleIndex);
    }
}

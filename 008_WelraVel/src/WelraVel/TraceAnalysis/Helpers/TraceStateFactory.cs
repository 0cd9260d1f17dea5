/*
 * Turns raw and filtered sample batches into future trace states, then fills in their baseline and
 * noise one sample at a time. CreateFutureStatesFromSamples makes states whose baseline and noise
 * fields are NaN, ready to be queued on a trace. CalculateNextState then takes the trace's
 * NextState and works out its baseline and noise from the current state's values using the
 * injected strategy, once for the raw signal and once for the filtered one. The result is a new
 * state; the queued state itself is not changed.
 */
using System;

using WelraVel.TraceAnalysis.DataStructures;

namespace WelraVel.TraceAnalysis.Helpers
{
    public class TraceStateFactory : ITraceStateFactory
    {
        private IStateCalculatorStrategy _stateCalculatorStrategy;
        private double _timeShift;

        public TraceStateFactory(IStateCalculatorStrategy stateCalculatorStrategy, double timeShift)
        {
            _stateCalculatorStrategy = stateCalculatorStrategy;
            _timeShift = timeShift;
        }

        public TraceState CalculateNextState(ITrace trace)
        {
            if (trace.NextState != null)
            {
                TraceState oldState = trace.CurrentState;
                TraceState state = trace.NextState;

                // Baseline comes first because the noise estimate is worked out from the newly
                // calculated baseline, not the old one.
                double rawBaselineSignal_nA = _stateCalculatorStrategy.CalculateBaseline(oldState.RawBaselineSignal_nA, state.RawSignal_nA, state.SampleIndex);
                double rawAverageNoiseSignal_nA = _stateCalculatorStrategy.CalculateAverageNoiseSignal(rawBaselineSignal_nA, oldState.RawAverageNoiseSignal_nA, state.RawSignal_nA, state.SampleIndex);

                double baselineSignal_nA = _stateCalculatorStrategy.CalculateBaseline(oldState.BaselineSignal_nA, state.Signal_nA, state.SampleIndex);
                double averageNoiseSignal_nA = _stateCalculatorStrategy.CalculateAverageNoiseSignal(baselineSignal_nA, oldState.AverageNoiseSignal_nA, state.Signal_nA, state.SampleIndex);

                // The strategy results are doubles and are cast down to float to match the
                // TraceState fields.
                return new TraceState((float)rawBaselineSignal_nA, (float)rawAverageNoiseSignal_nA, (float)baselineSignal_nA, (float)averageNoiseSignal_nA, state.RawSignal_nA, state.Signal_nA, state.SampleIndex, trace.SampleRate_Hz, _timeShift);
            }

            throw new InvalidOperationException("no next state to calculate");
        }

        public TraceState[] CreateFutureStatesFromSamples(float[] incomingSamples, float[] filteredSamples, ulong currentSampleBatchStartIndex, uint sampleRate_Hz)
        {
            // Raw and filtered arrays are paired by position, so unequal lengths are refused
            // before anything is built.
            if(incomingSamples.Length != filteredSamples.Length)
            {
                throw new InvalidOperationException("Lengths of incoming samples need to be equal to samples");
            }

            TraceState[] futureStates = new TraceState[filteredSamples.Length];

            for (int i=0;i< filteredSamples.Length;i++)
            {
                // The post-increment numbers the samples one after another, so a batch starting at
                // 500 with three samples gives indices 500, 501 and 502; only the local parameter
                // changes. The baseline and noise are NaN, so the residuals are NaN too.
                var state = new TraceState(float.NaN, float.NaN, float.NaN, float.NaN, incomingSamples[i], filteredSamples[i], currentSampleBatchStartIndex++, sampleRate_Hz, _timeShift);
                futureStates[i] = state;
            }

            return futureStates;
        }
    }
}

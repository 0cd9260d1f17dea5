/*
 * Immutable snapshot of one sample: its raw and filtered signal, the raw and filtered baseline and
 * noise estimates, and the sample time derived from the index, sample rate and time shift.
 */
using System;

namespace WelraVel.TraceAnalysis.DataStructures
{
    public class TraceState
    {
        public readonly UInt64 SampleIndex;

        public readonly float RawBaselineSignal_nA;
        public readonly float RawAverageNoiseSignal_nA;

        public readonly float BaselineSignal_nA;
        public readonly float AverageNoiseSignal_nA;

        /// <summary>
        /// Raw signal.
        /// </summary>
        public readonly float RawSignal_nA;

        /// <summary>
        /// Filtered signal used for fitting algorithm.
        /// </summary>
        public readonly float Signal_nA;

        public readonly double SampleTime_s;
        public readonly double RawSampleTime_s;

        public readonly float RawResidual_nA;
        public readonly float Residual_nA;


        public TraceState(float rawBaselineSignal_nA, float rawAverageNoiseSignal_nA, float baselineSignal_nA, float averageNoiseSignal_nA,
            float rawSignal_nA, float signal_nA, ulong sampleIndex, uint sampleRate_Hz, double timeShift)
        {
            RawBaselineSignal_nA = rawBaselineSignal_nA;
            RawAverageNoiseSignal_nA = rawAverageNoiseSignal_nA;

            BaselineSignal_nA = baselineSignal_nA;
            AverageNoiseSignal_nA = averageNoiseSignal_nA;

            RawSignal_nA = rawSignal_nA;
            Signal_nA = signal_nA;

            SampleIndex = sampleIndex;
            // Time is one-based on the index: sample 0 at 1000 Hz gives 0.001 s, and a time shift
            // of 0.001 s makes its raw time 0 s.
            SampleTime_s = ((double)(SampleIndex + 1) / (double)sampleRate_Hz);
            RawSampleTime_s = (SampleTime_s - timeShift);

            // Residuals are worked out once at construction; a NaN baseline gives a NaN residual.
            Residual_nA = Signal_nA - BaselineSignal_nA;
            RawResidual_nA = RawSignal_nA - RawBaselineSignal_nA;
        }
    }
}

/*
 * Keeps a running list of blockades found in a recording, along with the latest baseline averages
 * and duration taken from trace states. Each added blockade raises BlockadeFound and each
 * trace-state update raises TraceStateUpdated, so listeners see changes as soon as they happen.
 */
using System.Collections.Generic;

using MathNet.Numerics.LinearAlgebra;

using System;

using WelraVel.TraceAnalysis.DataStructures;
using WelraVel.TraceAnalysis.TraceAnalysisModes;
using WelraVel.Blockade;

namespace WelraVel.Recording
{
    public class RecordingCommon
    {
        public double RawAverageSignal_nA {get; private set;}
        public double AverageSignal_nA { get; private set; }

        public double RawRecordingDuration_Seconds { get; private set; }
        public double RecordingDuration_Seconds { get; private set; }

        /// <summary>
        /// Protected so derived recordings can change the list directly, but changes made that way
        /// skip the BlockadeFound event.
        /// </summary>
        protected List<BlockadeCommon> _blockades;

        public IReadOnlyList<BlockadeCommon> Blockades
        {
            get
            {
                return _blockades;
            }
        }

        public event EventHandler<TraceState> TraceStateUpdated;
        public event EventHandler<BlockadeCommon> BlockadeFound;


        public RecordingCommon()
        {
            _blockades = new List<BlockadeCommon>();

            RawAverageSignal_nA = 0;
            AverageSignal_nA = 0;
        }

        /// <summary>
        /// The blockade is stored before the event fires, so handlers already find it in Blockades.
        /// </summary>
        public virtual void AddBlockadeToRecording(BlockadeCommon blockade)
        {
            _blockades.Add(blockade);

            BlockadeFound?.Invoke(this, blockade);
        }

        public void UpdateCurrentTraceState(TraceState currentState, uint sampleRate_Hz, double timeShift)
        {
            RawAverageSignal_nA = currentState.RawBaselineSignal_nA;
            AverageSignal_nA = currentState.BaselineSignal_nA;

            // The sample index is zero-based, so one is added: sample index 999 at 1000 Hz gives
            // 1.0 s.
            RecordingDuration_Seconds = (double)(currentState.SampleIndex + 1) / (double)sampleRate_Hz;
            // With a time shift of 0.25 s, the 1.0 s example gives a raw duration of 0.75 s.
            RawRecordingDuration_Seconds = RecordingDuration_Seconds - timeShift;

            TraceStateUpdated?.Invoke(this, currentState);
        }

        /// <summary>
        /// Only the blockade list is emptied; the averages and durations keep their last values and
        /// no event is raised.
        /// </summary>
        public void ClearBlockades()
        {
            _blockades.Clear();
        }
    }
}

/*
 * Holds the measured results for one blockade: index range, duration, baseline, noise, magnitude
 * and the widths at fractions of the peak, alongside the states before, in and after it. The
 * constructor copies the three state sequences from a BlockadeDetection and starts with an empty
 * Durations list. Every numeric property stays zero until Update is called, which replaces them
 * all in one step.
 */
using System.Collections.Generic;
using WelraVel.Recording;
using WelraVel.TraceAnalysis.DataStructures;

namespace WelraVel.Blockade
{
    public class BlockadeCommon
    {
        public double BaselineSignal_nA { get; private set; }
        public double AverageNoiseSignal_nA { get; private set; }
        public double BlockadeMagnitude_nA { get; private set; }
        public ulong BlockadeStartIndex { get; private set; }
        public ulong BlockadeEndIndex { get; private set; }
        public IList<FullWidthNthMaximumItemCommon> Durations { get; private set; }
        public double BlockadeDuration { get; private set; }

        #region traces

        public IEnumerable<TraceState> StatesInBlockade { get; private set; }
        public IEnumerable<TraceState> StatesBeforeBlockade { get; private set; }
        public IEnumerable<TraceState> StatesAfterBlockade { get; private set; }
        #endregion
        /// <summary>
        /// Takes the detection's sequences as they are at this moment, so padding set later through
        /// AddStartPadding or AddEndPadding is not seen here. Add padding before building this
        /// object.
        /// </summary>
        public BlockadeCommon(BlockadeDetection blockadeDetection)
        {
            Durations = new List<FullWidthNthMaximumItemCommon>();
            StatesBeforeBlockade = blockadeDetection.StatesBeforeBlockade;
            StatesInBlockade = blockadeDetection.StatesInBlockade;
            StatesAfterBlockade = blockadeDetection.StatesAfterBlockade;
        }

        /// <summary>
        /// Overwrites every measured value together. The durations list is stored by reference, so
        /// later changes the caller makes to that list show up here.
        /// </summary>
        public void Update(ulong blockadeStartIndex, ulong blockadeEndIndex, double blockadeDuration, double baselineSignal_nA, double averageNoiseSignal_nA,
            double blockadeMagnitude_nA, IList<FullWidthNthMaximumItemCommon> durations)
        {
            BlockadeStartIndex = blockadeStartIndex;
            BlockadeEndIndex = blockadeEndIndex;
            BlockadeDuration = blockadeDuration;
            BaselineSignal_nA = baselineSignal_nA;
            AverageNoiseSignal_nA = averageNoiseSignal_nA;
            BlockadeMagnitude_nA = blockadeMagnitude_nA;
            Durations = durations;
        }
    }
}

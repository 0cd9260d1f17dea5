/*
 * Measures one blockade from its states, all inside the constructor. It records the first and last
 * sample indices, picks the interior state with the largest absolute residual as the peak, then
 * finds the widths at a set of fractions of that peak. For each fraction it walks outward from the
 * peak on both sides to the first place where the residual crosses the target, and linearly
 * interpolates the crossing time. BlockadeMagnitudeState must be assigned before
 * _calculateDurations runs, because its queries read it. Padding sequences start empty and change
 * only through the two public setters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelraVel.Recording;
using WelraVel.TraceAnalysis.DataStructures;

namespace WelraVel.Blockade
{
    public class BlockadeDetection
    {
        public IEnumerable<TraceState> StatesInBlockade { get; private set; }
        public IEnumerable<TraceState> StatesBeforeBlockade { get; private set; }
        public IEnumerable<TraceState> StatesAfterBlockade { get; private set; }
        public ulong BlockadeStartIndex { get; private set; }
        public ulong BlockadeEndIndex { get; private set; }
        public TraceState BlockadeMagnitudeState { get; private set; }
        public IList<FullWidthNthMaximumItemCommon> Durations { get; private set; }

        public BlockadeDetection(IEnumerable<TraceState> statesInBlockade)
        {
            StatesInBlockade = statesInBlockade;
            StatesBeforeBlockade = new List<TraceState>();
            StatesAfterBlockade = new List<TraceState>();
            // First and Last are used as given, with no sorting, so the sequence must already be
            // in sample order for these to be the blockade bounds.
            BlockadeStartIndex = statesInBlockade.First().SampleIndex;
            BlockadeEndIndex = statesInBlockade.Last().SampleIndex;
            BlockadeMagnitudeState = _calculateBlockadeMagnitudeState(statesInBlockade);
            Durations = _calculateDurations(statesInBlockade);
        }

        /// <summary>
        /// The first and last states are excluded, so with fewer than three states nothing is left
        /// to choose from. The next constructor step rejects such counts anyway.
        /// </summary>
        private TraceState _calculateBlockadeMagnitudeState(IEnumerable<TraceState> statesInBlockade)
        {
            if (statesInBlockade.Count() == 0)
                throw new ArgumentException("No states in blockade");

            return statesInBlockade
                .Where(s => s != statesInBlockade.First() && s != statesInBlockade.Last())
                .MaxBy(x => Math.Abs(x.Residual_nA));
        }

        private IList<FullWidthNthMaximumItemCommon> _calculateDurations(IEnumerable<TraceState> statesInBlockade)
        {
            const int minimumSamplesInBlockade = 3;
            if (statesInBlockade.Count() < minimumSamplesInBlockade)
                throw new ArgumentException($"samplesInBlockade must contain at least {minimumSamplesInBlockade} states");

            // Both sides include the peak itself. The left side is ordered newest first, so a walk
            // over it starts at the peak and moves back in time, and the right side moves forward.
            // These are deferred queries that are re-evaluated on each enumeration.
            var samplesLhsOfPeak = statesInBlockade.Where(sample => sample.SampleTime_s <= BlockadeMagnitudeState.SampleTime_s).OrderByDescending(sample => sample.SampleTime_s);
            var samplesRhsOfPeak = statesInBlockade.Where(sample => sample.SampleTime_s >= BlockadeMagnitudeState.SampleTime_s).OrderBy(sample => sample.SampleTime_s);

            var durationsNew = new List<FullWidthNthMaximumItemCommon>();

            // The loop keeps 5, 10 … 50 and then only the multiples of ten above 50 (60, 70, 80,
            // 90), giving 14 fractions. For example, 55 fails both tests and is skipped.
            for (var i = 5; i < 100; i += 5)
            {
                if (i <= 50 || i % 10 != 5)
                {
                    var proportion = i / 100f;
                    durationsNew.Add(_calculateFullWidthNthMaximumItem(proportion, BlockadeMagnitudeState, samplesLhsOfPeak, samplesRhsOfPeak));
                }
            }

            return durationsNew;
        }

        /// <summary>
        /// The target is the peak residual scaled by the fraction: a peak of -2.0 nA at 0.5 gives
        /// -1.0 nA. The result carries the fraction, the left crossing time, the width (right minus
        /// left) and the right crossing time measured from the peak. It throws if either side never
        /// crosses the target within the blockade states.
        /// </summary>
        private FullWidthNthMaximumItemCommon _calculateFullWidthNthMaximumItem(float proportion, TraceState blockadePeakSample,
            IEnumerable<TraceState> samplesLhsOfPeak, IEnumerable<TraceState> samplesRhsOfPeak)
        {
            var targetSignal_nA = blockadePeakSample.Residual_nA * proportion;

            // Here "before" and "after" mean order in the walk, not in time. On the left side the
            // walk runs backwards, so the arguments are swapped when interpolating.
            _getSamplesEitherSideOfTargetSignal(samplesLhsOfPeak, targetSignal_nA, out var sampleBeforeTargetLhs, out var sampleAfterTargetLhs);

            if (sampleAfterTargetLhs == null || sampleBeforeTargetLhs == null)
                throw new ArgumentException("sampleAfterTargetLhs or sampleBeforeTargetLhs can not be null");

            var lhsTargetTime = _calculateInterpolatedTimeOfSignal(sampleAfterTargetLhs, sampleBeforeTargetLhs, targetSignal_nA);

            _getSamplesEitherSideOfTargetSignal(samplesRhsOfPeak, targetSignal_nA, out var sampleBeforeTargetRhs, out var sampleAfterTargetRhs);

            if (sampleBeforeTargetRhs == null || sampleAfterTargetRhs == null)
                throw new ArgumentException("sampleBeforeTargetRhs or sampleAfterTargetRhs can not be null");

            var rhsTargetTime = _calculateInterpolatedTimeOfSignal(sampleBeforeTargetRhs, sampleAfterTargetRhs, targetSignal_nA);

            return new FullWidthNthMaximumItemCommon(proportion, lhsTargetTime, rhsTargetTime - lhsTargetTime, rhsTargetTime - blockadePeakSample.SampleTime_s);
        }

        /// <summary>
        /// Makes the same selection as the left-side query in _calculateDurations, but materialises
        /// it once into a list.
        /// </summary>
        private List<TraceState> GetSamplesLhsOfPeak(List<TraceState> statesInBlockade, TraceState blockadePeakState)
        {
            return statesInBlockade.Where(sample => sample.SampleTime_s <= blockadePeakState.SampleTime_s)
                .OrderByDescending(sample => sample.SampleTime_s).ToList();
        }

        private List<TraceState> GetSamplesRhsOfPeak(List<TraceState> statesInBlockade, TraceState blockadePeakState)
        {
            return statesInBlockade.Where(sample => sample.SampleTime_s >= blockadePeakState.SampleTime_s)
                .OrderBy(sample => sample.SampleTime_s).ToList();
        }

        /// <summary>
        /// Compares the sign of each residual minus the target with the sign of the previous
        /// element. It returns the first adjacent pair whose signs differ, where an exact hit (sign
        /// 0) also counts as a change. Example with target -1.0 and residuals -2.0, -1.5, -0.8: the
        /// signs are -1, -1, +1, so it returns (-1.5, -0.8). If there is no change, both outputs
        /// are null, and an empty sequence throws from First.
        /// </summary>
        private void _getSamplesEitherSideOfTargetSignal(IEnumerable<TraceState> candidates, float targetResidual_nA,
            out TraceState signalBeforeTarget, out TraceState signalAfterTarget)
        {
            var firstStateSign = Math.Sign(candidates.First().Residual_nA - targetResidual_nA);

            for (var i = 0; i < candidates.Count(); i++)
            {
                var signalNsign = Math.Sign(candidates.ElementAt(i).Residual_nA - targetResidual_nA);

                if (signalNsign != firstStateSign)
                {
                    signalBeforeTarget = candidates.ElementAt(i - 1);
                    signalAfterTarget = candidates.ElementAt(i);
                    return;
                }

                // Tracks the previous element's sign rather than the first element's, despite the
                // name.
                firstStateSign = signalNsign;
            }

            signalBeforeTarget = null;
            signalAfterTarget = null;
        }

        /// <summary>
        /// The two residuals lie on opposite sides of the target, so they differ and the
        /// denominator is never zero. Example: -1.5 at 0.010 s and -0.8 at 0.012 s with a target of
        /// -1.0 give 0.5 / 0.7 ≈ 0.714, and a crossing at about 0.01143 s.
        /// </summary>
        private double _calculateInterpolatedTimeOfSignal(TraceState signalBefore, TraceState signalAfter, float targetSignal_nA)
        {
            var interpolationProportion = (targetSignal_nA - signalBefore.Residual_nA) / (signalAfter.Residual_nA - signalBefore.Residual_nA);
            var timeDifference = signalAfter.SampleTime_s - signalBefore.SampleTime_s;

            return signalBefore.SampleTime_s + interpolationProportion * timeDifference;
        }

        #region public functions

        /// <summary>
        /// Replaces the sequence outright. A BlockadeCommon built earlier keeps the old one.
        /// </summary>
        public void AddStartPadding(IEnumerable<TraceState> statesBeforeBlockade)
        {
            StatesBeforeBlockade = statesBeforeBlockade;
        }

        public void AddEndPadding(IEnumerable<TraceState> statesAfterBlockade)
        {
            StatesAfterBlockade = statesAfterBlockade;
        }
        #endregion
    }
}

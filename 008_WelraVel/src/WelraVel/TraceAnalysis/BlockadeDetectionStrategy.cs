using WelraVel.TraceAnalysis.DataStructures;

namespace WelraVel.TraceAnalysis
{
    /// <summary>
    /// Decides when a trace enters and leaves a blockade. Entry needs three things: more than a set
    /// time into the trace, a residual with the opposite sign to the baseline, and a residual
    /// larger than a multiple of the average noise.
    /// </summary>
    public class BlockadeDetectionStrategy : IBlockadeDetectionStrategy
    {
        private double _secondsThreshold;
        private double _timesSigmaThreshold;

        public BlockadeDetectionStrategy(double secondsThreshold, double timesSigmaThreshold)
        {
            _secondsThreshold = secondsThreshold;
            _timesSigmaThreshold = timesSigmaThreshold;
        }

        /// <summary>
        /// All three tests must pass. For example, with a factor of 5 and an average noise of 0.06
        /// nA, the residual must exceed 0.3 nA in magnitude and have the opposite sign to the
        /// baseline.
        /// </summary>
        public bool InBlockade(ITrace trace)
        {
            var currentState = trace.CurrentState;
            
            // if the condition is not satisfied for a certain time, return false
            if (currentState.SampleTime_s <= _secondsThreshold)
                return false;

            // if the residual sign is not flipped, return false
            if (currentState.Residual_nA * currentState.BaselineSignal_nA > 0)
                return false;

            // if the residual is within the sigma threshold, return false
            if (Math.Abs(currentState.Residual_nA) <= _timesSigmaThreshold * currentState.AverageNoiseSignal_nA)
                return false;

            return true;
        }

        /// <summary>
        /// Steps back while the residual keeps the current sign. It returns the first earlier state
        /// whose residual has the other sign or is zero, which is the state just before the run. It
        /// throws if the current state is not in a blockade or if history runs out.
        /// </summary>
        public TraceState FindBeginningOfBlockade(ITrace trace)
        {
            var currentState = trace.CurrentState;

            // if we are not in a blockade, throw an exception
            if (!InBlockade(trace))
                throw new ArgumentException("currentState does not correspond to a blockade");

            double previousResidual_nA = currentState.Residual_nA;
            double nextResidual_nA = previousResidual_nA;
            TraceState beginningOfBlockadeState = currentState;
            while (previousResidual_nA * nextResidual_nA > 0)
            {
                if (trace.TryGetPreviousState(beginningOfBlockadeState.SampleIndex - 1,
                    out beginningOfBlockadeState))
                {
                    nextResidual_nA = beginningOfBlockadeState.Residual_nA;
                }
                else
                {
                    // we did not find a sign flip in the trace history - should not happen
                    throw new InvalidOperationException("Beginning of blockade not in trace history");
                }
            }

            return beginningOfBlockadeState;
        }

        /// <summary>
        /// The blockade ends when the residual changes sign between the previous and the current
        /// state. With fewer than 3 collected states it never ends.
        /// </summary>
        public bool BlockadeEnded(ITrace trace, List<TraceState> statesInBlockade)
        {
            // we need a minimum number of states to be able to check the residual sign flip
            if (statesInBlockade.Count < 3)
                return false;

            var previousState = trace.PreviousState;
            var currentState = trace.CurrentState;

            var residual_nA = previousState.Residual_nA;

            return currentState.Residual_nA * residual_nA < 0;
        }

        /// <summary>
        /// The count is divided as a float. For example, at 250 kHz, 2500 states give 0.01 s and
        /// count as too long.
        /// </summary>
        public bool BlockadeTooLong(uint statesInBlockadeCount, float sampleFrequency_Hz)
        {
            // if we are in a blockade for 10 ms or more, it is too long
            return statesInBlockadeCount / sampleFrequency_Hz >= 0.01;
        }
    }
}

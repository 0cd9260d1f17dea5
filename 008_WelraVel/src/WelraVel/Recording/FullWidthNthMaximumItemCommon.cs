/*
 * Immutable record of a blockade magnitude factor, a start time, a duration and a trailing
 * duration, each set once by the constructor and then exposed only through get-only properties.
 */
using WelraVel.Blockade;

namespace WelraVel.Recording
{
    public class FullWidthNthMaximumItemCommon
    {
        public float BlockadeMagnitudeFactor
        {
            get;
        }

        public double StartTime_s
        {
            get;
        }

        public double Duration_s
        {
            get;
        }

        public double TrailingDuration_s
        {
            get;
        }

        /// <summary>
        /// Stores the four arguments unchanged, with no range checks, so negative or NaN values are
        /// kept as given.
        /// </summary>
        public FullWidthNthMaximumItemCommon(float blockadeMagnitudeFactor, double startTime_s, double duration_s, double trailingDuration_s)
        {
            BlockadeMagnitudeFactor = blockadeMagnitudeFactor;
            StartTime_s = startTime_s;
            Duration_s = duration_s;
            TrailingDuration_s = trailingDuration_s;
        }
    }
}

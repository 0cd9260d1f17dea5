/*
 * Decides whether a detected blockade is kept, judging by the shape of its duration profile and by
 * its depth. It looks up four duration entries by exact magnitude factor and rejects the detection
 * if any entry is missing. It then rejects the detection if the duration ratios come too close to
 * 1, or if the magnitude state's residual reaches 25 nA.
 */
using System.Linq;
using WelraVel.Blockade;

namespace WelraVel.TraceAnalysis
{
    public class BlockadeValidationStrategy : IBlockadeValidationStrategy
    {
        private readonly string _deviceType;

        public BlockadeValidationStrategy(string deviceType)
        {
            _deviceType = deviceType;
        }

        public bool BlockadeIsValid(BlockadeDetection blockadeDetection)
        {
            var durationAt0_50 = blockadeDetection.Durations.FirstOrDefault(x => x.BlockadeMagnitudeFactor == 0.5f);
            var trailingDurationAt0_50 = blockadeDetection.Durations.FirstOrDefault(x => x.BlockadeMagnitudeFactor == 0.25f);
            var durationAt0_80 = blockadeDetection.Durations.FirstOrDefault(x => x.BlockadeMagnitudeFactor == 0.8f);
            var trailingDurationAt0_90 = blockadeDetection.Durations.FirstOrDefault(x => x.BlockadeMagnitudeFactor == 0.1f);

            if (durationAt0_50 == null || trailingDurationAt0_50 == null || durationAt0_80 == null ||trailingDurationAt0_90 == null)
                return false;

            var durationRatio = durationAt0_50.Duration_s / trailingDurationAt0_50.Duration_s; // between 0.5 and 0.25
            // For the device type named here, the trailing durations are compared instead of the
            // durations. Every other type uses durations and gets an exoidTrailingRatio of 1,
            // which can never pass the 0.05 test.
            var trailingDurationRatio = _deviceType == "Exoid" // only the Exoid has significant trailing durations
                ? durationAt0_80.TrailingDuration_s / trailingDurationAt0_90.TrailingDuration_s // between 0.8 and 0.1
                : durationAt0_80.Duration_s / trailingDurationAt0_90.Duration_s;
            var exoidTrailingRatio = _deviceType == "Exoid" // only the Exoid has significant trailing durations
                ? durationAt0_50.TrailingDuration_s / durationAt0_50.Duration_s
                : 1;

            // && binds tighter than ||, so any one of the three cases rejects. For example,
            // durationRatio 0.95 with trailingDurationRatio 0.5 and exoidTrailingRatio 1 passes
            // all three.
            if (durationRatio >= 0.8 && trailingDurationRatio >= 0.8 || 
                durationRatio >= 0.9 && exoidTrailingRatio <= 0.05 || 
                trailingDurationRatio >= 0.9)
                return false;

            if (Math.Abs(blockadeDetection.BlockadeMagnitudeState.Residual_nA) >= 25)
                return false;

            return true;
        }
    }
}

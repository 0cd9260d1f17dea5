/*
 * Applies two soft minimum thresholds to a single recording, one on blockade rate and one on
 * blockade count. Each check opens its own unit of work to read the values from the blockade
 * repository.
 */
using WellaRia.Entities.Recordings;
using WellaRia.Services.ProjectItem;
using WellaRia.Services.Projects;

namespace WellaRia.Services.Measurements.Calibration.Validation
{
    public class SharedSoftConditionsService
    {
        IProjectContext _projectContext;

        public SharedSoftConditionsService(IProjectContext projectContext)
        {
            _projectContext = projectContext;
        }

        public bool ParticleRateValid(Recording recording, out string failMessage)
        {
            // `using var` disposes the unit of work when the method returns, on either the pass
            // path or the fail path.
            using var unitOfWork = _projectContext.CreateUnitOfWork();

            failMessage = null;
            // The limit of 100 per minute is turned into a per-second value of about 1.667, so a
            // rate of 1.6 per second (96 per minute) fails and a rate of exactly 100/60 passes.
            double minParticlePerSecondInclusive = 100.0 / 60.0;
            if (unitOfWork.BlockadeRepository.GetBlockadeFreqFromRecording(recording) >= minParticlePerSecondInclusive) return true;
            failMessage = "Particle rate should be ≥100 particles/minute.";
            return false;
        }

        public bool ParticleCountValid(Recording recording, out string failMessage)
        {
            using var unitOfWork = _projectContext.CreateUnitOfWork();

            failMessage = null;
            int minParticlesInclusive = 300;
            if (unitOfWork.BlockadeRepository.GetBlockadeCountFromRecording(recording) >= minParticlesInclusive) return true;
            failMessage = "Particle count should be ≥300.";
            return false;
        }
    }
}

/*
 * Holds the within-group hard conditions for size-and-concentration calibration: electrolyte,
 * applied voltage, distinct pressures, and the direction of blockade rate against pressure. Each
 * check asserts that the group has at least one recording, sets the message to null, and fills it
 * in only when the check fails. Only the two gradient checks open a unit of work, and only for
 * groups of two or more.
 */
using WellaRia.Entities.Recordings;
using WellaRia.Services.ProjectItem;
using WellaRia.Services.Projects;

namespace WellaRia.Services.Measurements.Calibration.Validation
{
    public class SizeAndConcentrationHardConditionsService
    {
        IProjectContext _projectContext;

        public SizeAndConcentrationHardConditionsService(IProjectContext projectContext)
        {
            _projectContext = projectContext;
        }

        public bool ElectrolyteMatchesWithinRecordingGroup(List<Recording> recordingGroup, out string failMessage)
        {
            DataQualityCheckPreconditionsService.Shared_AssertRecordingGroupContainsAtLeastOneRecording(recordingGroup);

            failMessage = null;
            var firstRecording = recordingGroup.First();
            // Each recording is compared with the first one instead of pairwise.
            if (recordingGroup.All((r) => r.HasMatchingElectrolyte(firstRecording))) return true;
            failMessage = "All recordings must use the same electrolyte.";
            return false;
        }

        public bool VoltageMatchesWithinRecordingGroup(List<Recording> recordingGroup, out string failMessage)
        {
            DataQualityCheckPreconditionsService.Shared_AssertRecordingGroupContainsAtLeastOneRecording(recordingGroup);

            failMessage = null;
            // The integer RecordingBias has to match exactly, with no tolerance.
            int firstBias = recordingGroup.First().RecordingBias;
            if (recordingGroup.All((r) => r.RecordingBias == firstBias)) return true;
            failMessage = "The applied voltage must be the same for all recordings.";
            return false;
        }

        public bool PressuresUniqueWithinRecordingGroup(List<Recording> recordingGroup, out string failMessage)
        {
            DataQualityCheckPreconditionsService.Shared_AssertRecordingGroupContainsAtLeastOneRecording(recordingGroup);

            failMessage = null;
            const int duplicatePressureDifferenceThreshold_Pa = 10;
            // Every pair is compared twice, so the cost grows with the square of the group size.
            // Two pressures must differ by more than 10 Pa: 100 and 110 fail, while 100 and 111
            // pass. With one recording the inner sequence is empty, so All returns true.
            if (recordingGroup.All((rOuter) => recordingGroup.Where((r) => r != rOuter).All((rInner) => Math.Abs(rOuter.RecordingPressure - rInner.RecordingPressure) > duplicatePressureDifferenceThreshold_Pa))) return true;
            failMessage = "Pressures must be different.";
            return false;
        }

        public bool PulsoidBlockadeFrequencyDecreasesWithPressureWithinRecordingGroup(List<Recording> recordingGroup, out string failMessage)
        {
            DataQualityCheckPreconditionsService.Shared_AssertRecordingGroupContainsAtLeastOneRecording(recordingGroup);

            failMessage = null;
            // Returning here also avoids opening a unit of work for a group whose gradient cannot
            // be computed.
            if (recordingGroup.Count() == 1) return true; // Can't check with only one recording
            using var unitOfWork = _projectContext.CreateUnitOfWork();

            // The comparison is strict, so a flat gradient of exactly 0.0 fails.
            if (unitOfWork.BlockadeRepository.GetGradientOfBlockadeRateVsPressureFromRecordings(recordingGroup) < 0.0) return true;
            failMessage = "The blockade rate must be higher at more negative pressures.";
            return false;
        }

        public bool ExoidBlockadeFrequencyIncreasesWithPressureWithinRecordingGroup(List<Recording> recordingGroup, out string failMessage)
        {
            DataQualityCheckPreconditionsService.Shared_AssertRecordingGroupContainsAtLeastOneRecording(recordingGroup);

            failMessage = null;
            if (recordingGroup.Count() == 1) return true; // Can't check with only one recording
            using var unitOfWork = _projectContext.CreateUnitOfWork();

            // This mirrors the check above with the sign reversed; a gradient of exactly 0.0 fails
            // here too.
            if (unitOfWork.BlockadeRepository.GetGradientOfBlockadeRateVsPressureFromRecordings(recordingGroup) > 0.0) return true;
            failMessage = "The blockade rate must be higher at more positive pressures.";
            return false;
        }
    }
}

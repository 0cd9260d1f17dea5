/*
 * Holds the soft conditions for a size-and-concentration group: how well blockade rate correlates
 * with pressure, and whether the pressures avoid even spacing. Both checks first assert that the
 * group has one to three recordings.
 */
using WellaRia.Entities.Recordings;
using WellaRia.Services.ProjectItem;
using WellaRia.Services.Projects;

namespace WellaRia.Services.Measurements.Calibration.Validation
{
    public class SizeAndConcentrationSoftConditionsService
    {
        IProjectContext _projectContext;

        public SizeAndConcentrationSoftConditionsService(IProjectContext projectContext)
        {
            _projectContext = projectContext;
        }

        public bool ConcR2ValidWithinRecordingGroup(List<Recording> recordingGroup, out string failMessage)
        {
            DataQualityCheckPreconditionsService.SnC_AssertRecordingGroupContainsBetweenOneAndThreeRecordings(recordingGroup);
            using var unitOfWork = _projectContext.CreateUnitOfWork();

            failMessage = null;
            // The R² must be strictly greater than 0.9, so 0.9 itself fails.
            if (unitOfWork.BlockadeRepository.GetRSquareOfBlockadeRateVsPressureFromRecordings(recordingGroup) > 0.9) return true;
            failMessage = "Poor correlation between blockade rate and pressure.";
            return false;
        }

        public bool PressureNotEquidistantWithinRecordingGroup(List<Recording> recordingGroup, out string failMessage)
        {
            DataQualityCheckPreconditionsService.SnC_AssertRecordingGroupContainsBetweenOneAndThreeRecordings(recordingGroup);
            failMessage = null;
            // Spacing needs two gaps, so groups of one or two recordings pass.
            if (recordingGroup.Count < 3) return true;

            var sortedRecordingGroup = recordingGroup.OrderBy(r => r.RecordingPressure);
            var r1 = sortedRecordingGroup.First();
            var r2 = sortedRecordingGroup.Skip(1).First();
            // The precondition limits the group to three recordings, so Last() is the third
            // recording after sorting.
            var r3 = sortedRecordingGroup.Last();

            int absDifference1 = Math.Abs(r2.RecordingPressure - r1.RecordingPressure);
            int absDifference2 = Math.Abs(r3.RecordingPressure - r2.RecordingPressure);

            // Pressures 100, 200 and 300 give gaps of 100 and 100, a ratio of 1.0, and fail; 100,
            // 200 and 350 give 150/100 = 1.5 and pass. In double arithmetic one zero gap gives
            // infinity, which passes, and two zero gaps give NaN, which fails.
            if ((double)Math.Max(absDifference1, absDifference2) / (double)Math.Min(absDifference1, absDifference2) > 1.2) return true;
            failMessage = "Pressures should not be evenly spaced.";
            return false;
        }
    }
}

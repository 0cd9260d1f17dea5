/*
 * Holds the soft conditions for size-and-zeta: the sample voltage must be close to one calibration
 * voltage, and particle speed must correlate with voltage at several positions in the pore. Both
 * checks assert that there are four calibration recordings, and the pair check also asserts that
 * there is one sample recording.
 */
using WellaRia.Entities.Recordings;
using WellaRia.Services.ProjectItem;
using WellaRia.Services.Projects;
using WellaRia.Services.Recordings;

namespace WellaRia.Services.Measurements.Calibration.Validation
{
    public class SizeAndZetaSoftConditionsService
    {
        ISAndZRecordingService _sAndZRecordingService;
        IProjectContext _projectContext;

        public SizeAndZetaSoftConditionsService(ISAndZRecordingService sAndZRecordingService, IProjectContext projectContext)
        {
            _sAndZRecordingService = sAndZRecordingService;
            _projectContext = projectContext;
        }

        public bool SampleVoltageEqualAcrossRecordingGroupPairs(List<Recording> calibrationRecordings, List<Recording> sampleRecordings, out string failMessage)
        {
            DataQualityCheckPreconditionsService.SnZ_AssertCalibrationRecordingsContainsFourRecordings(calibrationRecordings);
            DataQualityCheckPreconditionsService.SnZ_AssertSampleRecordingsContainsOneRecording(sampleRecordings);

            failMessage = null;
            var sampleRecording = sampleRecordings.First();
            int allowableDifference_V = 10;
            // If the V1p1 recording cannot be found, `&&` stops the evaluation and the check
            // fails. Otherwise magnitudes are compared, ignoring sign, with an inclusive 10 V
            // tolerance: a sample at -195 against a V1p1 bias of 200 gives |195 - 200| = 5 and
            // passes.
            if (_sAndZRecordingService.TryGetV1p1FromRecordings(calibrationRecordings, out var v1p1Recording)
                && Math.Abs(Math.Abs(sampleRecording.RecordingBias) - Math.Abs(v1p1Recording.RecordingBias)) <= allowableDifference_V) return true;

            failMessage = "The sample voltage must match the largest magnitude calibration voltage.";
            return false;
        }

        public bool ZetaCalibrantR2ValidWithinRecordingGroup(List<Recording> calibrationRecordings, out string failMessage)
        {
            DataQualityCheckPreconditionsService.SnZ_AssertCalibrationRecordingsContainsFourRecordings(calibrationRecordings);
            using var unitOfWork = _projectContext.CreateUnitOfWork();

            failMessage = null;
            // The threshold is inclusive, so an R² of exactly 0.95 passes.
            double rSquareThreshold = 0.95;
            // R² is computed at five pore positions from 0.3 to 0.5 in steps of 0.05, all within
            // one unit of work that is disposed when the method returns.
            var rSquaredValuesForDifferentX = new double[]{
                unitOfWork.BlockadeRepository.GetRSquareOfParticleSpeedVsVoltageAtPorePositionFromRecordings(calibrationRecordings, porePosition: 0.3),
                unitOfWork.BlockadeRepository.GetRSquareOfParticleSpeedVsVoltageAtPorePositionFromRecordings(calibrationRecordings, porePosition: 0.35),
                unitOfWork.BlockadeRepository.GetRSquareOfParticleSpeedVsVoltageAtPorePositionFromRecordings(calibrationRecordings, porePosition: 0.4),
                unitOfWork.BlockadeRepository.GetRSquareOfParticleSpeedVsVoltageAtPorePositionFromRecordings(calibrationRecordings, porePosition: 0.45),
                unitOfWork.BlockadeRepository.GetRSquareOfParticleSpeedVsVoltageAtPorePositionFromRecordings(calibrationRecordings, porePosition: 0.5),
            };
            // A single position below the threshold fails the whole check, and no message says
            // which position it was.
            if (rSquaredValuesForDifferentX.All((rSquare) => rSquare >= rSquareThreshold)) return true;
            failMessage = "Poor correlation between particle speed and voltage.";
            return false;
        }
    }
}

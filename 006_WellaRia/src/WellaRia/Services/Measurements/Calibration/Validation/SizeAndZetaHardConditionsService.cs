/*
 * Holds the hard conditions for size-and-zeta: the electrolyte must match across a calibration and
 * a sample group, and the calibration recordings must have the same voltage polarity and valid
 * voltage settings. The voltage check calls the polarity check first. It then asks the injected
 * recording service whether each of four named voltage recordings can be found.
 */
using WellaRia.Entities.Recordings;
using WellaRia.Services.Recordings;

namespace WellaRia.Services.Measurements.Calibration.Validation
{
    public class SizeAndZetaHardConditionsService
    {
        ISAndZRecordingService _sAndZRecordingService;

        public SizeAndZetaHardConditionsService(ISAndZRecordingService sAndZRecordingService)
        {
            _sAndZRecordingService = sAndZRecordingService;
        }

        public bool ElectrolyteMatchesAcrossRecordingGroupPairs(List<Recording> calibrationRecordingGroup, List<Recording> sampleRecordingGroup, out string failMessage)
        {
            DataQualityCheckPreconditionsService.Shared_AssertRecordingGroupPairsContainAtLeastOneRecording(calibrationRecordingGroup, sampleRecordingGroup);

            failMessage = null;
            // Every calibration recording is compared with every sample recording, so a group of
            // four with one sample makes four comparisons.
            if (calibrationRecordingGroup.All((calRecording) => sampleRecordingGroup.All((sampleRecording) => calRecording.HasMatchingElectrolyte(sampleRecording)))) return true;
            failMessage = "All recordings must use the same electrolyte.";
            return false;
        }

        public bool CalibrationZetaVoltagePolarityMatchesWithinRecordingGroup(List<Recording> recordingGroup, out string failMessage)
        {
            DataQualityCheckPreconditionsService.Shared_AssertRecordingGroupContainsAtLeastOneRecording(recordingGroup);

            failMessage = null;
            int firstBias = recordingGroup.First().RecordingBias;
            // A zero bias counts as compatible with either sign, whether it is on the recording or
            // on the first one. Biases 200, 0 and 150 pass, while 200 and -100 fail.
            if (recordingGroup.All((r) => (r.RecordingBias == 0 || firstBias == 0 || (r.RecordingBias > 0) == firstBias > 0))) return true;
            failMessage = "All calibration recordings must have voltage applied in the same direction (+/-)";
            return false;
        }

        public bool CalibrationZetaVoltagesValidWithinRecordingGroup(List<Recording> calibrationRecordings, out string failMessage)
        {
            DataQualityCheckPreconditionsService.SnZ_AssertCalibrationRecordingsContainsFourRecordings(calibrationRecordings);

            failMessage = null;
            // If polarity fails, this check returns true with no message. DataQualityService runs
            // the polarity check on its own, so that failure is still reported once.
            if (CalibrationZetaVoltagePolarityMatchesWithinRecordingGroup(calibrationRecordings, out string polarityFailMessage) == false) return true; // Bail if fails this condition

            failMessage = null;
            // Only the success flags of the four lookups are used and the found recordings are
            // discarded; the check passes only if all four are found.
            bool voltageCondition_1 = _sAndZRecordingService.TryGetV1p1FromRecordings(calibrationRecordings, out var _);
            bool voltageCondition_2 = _sAndZRecordingService.TryGetV1p2FromRecordings(calibrationRecordings, out var _);
            bool voltageCondition_3 = _sAndZRecordingService.TryGetV2p1FromRecordings(calibrationRecordings, out var _);
            bool voltageCondition_4 = _sAndZRecordingService.TryGetV3p1FromRecordings(calibrationRecordings, out var _);
            if (voltageCondition_1 && voltageCondition_2 && voltageCondition_3 && voltageCondition_4) return true;
            failMessage = "Applied voltages and/or pressures do not meet the requirements for a charge calibration measurement";
            return false;
        }
    }
}

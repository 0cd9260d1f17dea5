/*
 * Runs the calibration data-quality checks at three levels (a single recording, a group of
 * recordings, and a calibration group paired with a sample group) and reports whether each level
 * passed. Each public method calls the matching checks on the injected condition services. Hard
 * and soft checks live in separate methods, and the calibration type picks which of those checks
 * apply. Every failure message a check writes into its out parameter is wrapped in a result object
 * and appended to the caller's list. Because the results use `&=` and not `&&`, most checks still
 * run after an earlier failure, so one call can collect several messages.
 */
using WellaRia.DomainEvents.Recordings;
using WellaRia.Entities.Measurements.Calibration.Validation;
using WellaRia.Entities.Measurements.Validation;
using WellaRia.Entities.Recordings;
using WellaRia.Services.ProjectItem;
using WellaRia.ValueObjects;

namespace WellaRia.Services.Measurements.Calibration.Validation
{
    public class DataQualityService : IDataQualityService
    {
        /// <summary>
        /// Each condition service covers one part of the checks: shared, size-and-concentration or
        /// size-and-zeta, split into hard and soft conditions; the handle service only tags
        /// per-recording failures with the recording they came from.
        /// </summary>
        SizeAndConcentrationHardConditionsService _sizeAndConcentrationHardConditionsService;
        SizeAndConcentrationSoftConditionsService _sizeAndConcentrationSoftConditionsService;
        SizeAndZetaHardConditionsService _sizeAndZetaHardConditionsService;
        SizeAndZetaSoftConditionsService _sizeAndZetaSoftConditionsService;
        SharedHardConditionsService _sharedHardConditionsService;
        SharedSoftConditionsService _sharedSoftConditionsService;
        IProjectItemHandleService _projectItemHandleService;

        public DataQualityService(SizeAndConcentrationHardConditionsService sAndCHardConditions,
                                  SizeAndConcentrationSoftConditionsService sAndCSoftConditions,
                                  SizeAndZetaHardConditionsService sAndZHardConditions,
                                  SizeAndZetaSoftConditionsService sAndZSoftConditions,
                                  SharedHardConditionsService sharedHardConditions,
                                  SharedSoftConditionsService sharedSoftConditions,
                                  IProjectItemHandleService projectItemHandleService)
        {
            _sizeAndConcentrationHardConditionsService = sAndCHardConditions;
            _sizeAndConcentrationSoftConditionsService = sAndCSoftConditions;
            _sizeAndZetaHardConditionsService = sAndZHardConditions;
            _sizeAndZetaSoftConditionsService = sAndZSoftConditions;
            _sharedHardConditionsService = sharedHardConditions;
            _sharedSoftConditionsService = sharedSoftConditions;
            _projectItemHandleService = projectItemHandleService;
        }

        /// <summary>
        /// The three overloads differ only in the result type they build; a null message means the
        /// check passed, so nothing is added for it.
        /// </summary>
        private void _addFailMessageIfExists(List<FailedRecordingGroupDataQualitycheckResult> results,
                                             string failMessage,
                                             RecordingType recordingType)
        {
            if (failMessage == null) return;

            results.Add(new FailedRecordingGroupDataQualitycheckResult(failMessage, recordingType));
        }

        private void _addFailMessageIfExists(List<FailedRecordingGroupPairDataQualityCheckResult> results,
                                             string failMessage)
        {
            if (failMessage == null) return;

            results.Add(new FailedRecordingGroupPairDataQualityCheckResult(failMessage));
        }

        private void _addFailMessageIfExists(List<FailedRecordingDataQualityCheckResult> results,
                                             ProjectItemHandle recordingHandle,
                                             string failMessage)
        {
            if (failMessage == null) return;

            results.Add(new FailedRecordingDataQualityCheckResult(recordingHandle, failMessage));
        }

        /// <summary>
        /// Returns false if any applicable hard condition fails. The caller's list gains one result
        /// per failure message, each tagged with the group's recording type.
        /// </summary>
        public bool CheckRecordingGroupHardConditions(CalibrationType calibrationType,
                                                      List<Recording> recordings,
                                                      List<FailedRecordingGroupDataQualitycheckResult> dataQualityResults)
        {
            // Device type and recording type are read from the first recording alone, so an empty
            // list throws from First() before any precondition assertion in the condition services
            // runs.
            var deviceType = recordings.First().DeviceType;
            var recordingType = recordings.First().RecordingType;
            bool allConditionsValid = true;
            string failMessage = null;

            // `&=` evaluates its right side even when the result is already false, so the dilution
            // check and the checks after it always run and can each report.
            allConditionsValid &= _sharedHardConditionsService.DilutionMatchesWithinRecordingGroup(recordings, out failMessage);
            if (recordingType == RecordingType.Calibration)
            {
                // Diameter and concentration share one message variable, so at most one of their
                // two messages reaches the results.
                allConditionsValid &= _sharedHardConditionsService.CalibrationParticleDiameterMatchesWithinRecordingGroup(recordings, out string calibrationParticleFailMessage);
                // The concentration check runs only if every check so far has passed, which
                // includes dilution as well as diameter. When it is skipped, the variable keeps
                // the diameter message. When it runs, its own out value replaces that message.
                if (allConditionsValid) allConditionsValid &= _sharedHardConditionsService.CalibrationParticleConcentrationMatchesWithinRecordingGroup(recordings, out calibrationParticleFailMessage);
                _addFailMessageIfExists(dataQualityResults, calibrationParticleFailMessage, recordingType);
            }
            // The dilution message is added after the calibration particle message, even though
            // the dilution check ran first, so the results do not follow the order the checks ran
            // in.
            _addFailMessageIfExists(dataQualityResults, failMessage, recordingType);

            if (calibrationType == CalibrationType.SizeAndConcentration)
            {
                string blockadeFrequencyFailMessage = null;
                allConditionsValid &= _sizeAndConcentrationHardConditionsService.ElectrolyteMatchesWithinRecordingGroup(recordings, out string electrolyteFailMessage);
                allConditionsValid &= _sizeAndConcentrationHardConditionsService.VoltageMatchesWithinRecordingGroup(recordings, out string voltageFailMessage);
                allConditionsValid &= _sizeAndConcentrationHardConditionsService.PressuresUniqueWithinRecordingGroup(recordings, out string pressuresFailMessage);
                // A device type of exactly "NPS" needs a negative gradient of blockade rate
                // against pressure; any other device type needs a positive one. Both methods pass
                // a single-recording group without checking.
                allConditionsValid &= deviceType == "NPS" ? _sizeAndConcentrationHardConditionsService.PulsoidBlockadeFrequencyDecreasesWithPressureWithinRecordingGroup(recordings, out blockadeFrequencyFailMessage)
                                                          : _sizeAndConcentrationHardConditionsService.ExoidBlockadeFrequencyIncreasesWithPressureWithinRecordingGroup(recordings, out blockadeFrequencyFailMessage);
                _addFailMessageIfExists(dataQualityResults, electrolyteFailMessage, recordingType);
                _addFailMessageIfExists(dataQualityResults, voltageFailMessage, recordingType);
                _addFailMessageIfExists(dataQualityResults, pressuresFailMessage, recordingType);
                _addFailMessageIfExists(dataQualityResults, blockadeFrequencyFailMessage, recordingType);
            }
            else if (calibrationType == CalibrationType.SizeAndZeta && recordingType == RecordingType.Calibration)
            {
                // For size-and-zeta, only calibration groups get the voltage checks; sample groups
                // of that calibration type pass this method with only the shared checks applied.
                allConditionsValid &= _sizeAndZetaHardConditionsService.CalibrationZetaVoltagesValidWithinRecordingGroup(recordings, out string voltagesFailMessage);
                allConditionsValid &= _sizeAndZetaHardConditionsService.CalibrationZetaVoltagePolarityMatchesWithinRecordingGroup(recordings, out string polarityFailMessage);
                _addFailMessageIfExists(dataQualityResults, voltagesFailMessage, recordingType);
                _addFailMessageIfExists(dataQualityResults, polarityFailMessage, recordingType);
            }

            return allConditionsValid;
        }

        /// <summary>
        /// Checks that a calibration group and a sample group can be used together; all four shared
        /// checks run, and each failure is added as its own result, in the same order as the calls.
        /// </summary>
        public bool CheckRecordingGroupPairHardConditions(CalibrationType calibrationType,
                                                          List<Recording> calibrationRecordings,
                                                          List<Recording> sampleRecordings,
                                                          List<FailedRecordingGroupPairDataQualityCheckResult> dataQualityCheckResults)
        {
            bool allConditionsValid = true;
            string failMessage;

            // Shared
            allConditionsValid &= _sharedHardConditionsService.SamplingFrequencyMatchesBetweenRecordingGroups(calibrationRecordings, sampleRecordings, out string samplingFrequencyFailMessage);
            allConditionsValid &= _sharedHardConditionsService.NanoporeMatchesBetweenRecordingGroups(calibrationRecordings, sampleRecordings, out string nanoporeFailMessage);
            allConditionsValid &= _sharedHardConditionsService.InstrumentTypeMatchesBetweenRecordingGroups(calibrationRecordings, sampleRecordings, out string instrumentTypeFailMessage);
            allConditionsValid &= _sharedHardConditionsService.StretchMatchesBetweenRecordingGroups(calibrationRecordings, sampleRecordings, out string stretchFailMessage);
            _addFailMessageIfExists(dataQualityCheckResults, samplingFrequencyFailMessage);
            _addFailMessageIfExists(dataQualityCheckResults, nanoporeFailMessage);
            _addFailMessageIfExists(dataQualityCheckResults, instrumentTypeFailMessage);
            _addFailMessageIfExists(dataQualityCheckResults, stretchFailMessage);

            // S+C and S+Zeta hard conditions
            if (calibrationType == CalibrationType.SizeAndConcentration || calibrationType == CalibrationType.SizeAndZeta)
            {
                // Both calibration types take the cross-group electrolyte check from the
                // size-and-zeta service; any other calibration type skips it.
                allConditionsValid &= _sizeAndZetaHardConditionsService.ElectrolyteMatchesAcrossRecordingGroupPairs(calibrationRecordings, sampleRecordings, out failMessage);
                _addFailMessageIfExists(dataQualityCheckResults, failMessage);
            }

            return allConditionsValid;
        }

        public bool CheckRecordingGroupPairSoftConditions(CalibrationType calibrationType,
                                                          List<Recording> calibrationRecordings,
                                                          List<Recording> sampleRecordings,
                                                          List<FailedRecordingGroupPairDataQualityCheckResult> dataQualityCheckResults)
        {
            bool allConditionsValid = true;
            string failMessage;
            // Only size-and-zeta has a soft pair condition, so for other calibration types this
            // method returns true and adds nothing.
            if (calibrationType == CalibrationType.SizeAndZeta)
            {
                allConditionsValid &= _sizeAndZetaSoftConditionsService.SampleVoltageEqualAcrossRecordingGroupPairs(calibrationRecordings, sampleRecordings, out failMessage);
                _addFailMessageIfExists(dataQualityCheckResults, failMessage);
            }

            return allConditionsValid;
        }

        /// <summary>
        /// Soft checks report problems in the same way as hard ones; the caller decides how to
        /// treat a false result.
        /// </summary>
        public bool CheckRecordingGroupSoftConditions(CalibrationType calibrationType,
                                                      List<Recording> recordings,
                                                      List<FailedRecordingGroupDataQualitycheckResult> dataQualityCheckResults)
        {
            bool allConditionsValid = true;
            // As in the hard check, an empty list throws here from First().
            RecordingType recordingType = recordings.First().RecordingType;

            if (calibrationType == CalibrationType.SizeAndConcentration)
            {
                allConditionsValid &= _sizeAndConcentrationSoftConditionsService.ConcR2ValidWithinRecordingGroup(recordings, out string concR2FailMessage);
                allConditionsValid &= _sizeAndConcentrationSoftConditionsService.PressureNotEquidistantWithinRecordingGroup(recordings, out string pressureSpacingFailMessage);
                _addFailMessageIfExists(dataQualityCheckResults, concR2FailMessage, recordingType);
                _addFailMessageIfExists(dataQualityCheckResults, pressureSpacingFailMessage, recordingType);
            }
            else if (calibrationType == CalibrationType.SizeAndZeta && recordingType == RecordingType.Calibration)
            {
                // Under size-and-zeta only calibration groups are checked; a sample group returns
                // true.
                allConditionsValid &= _sizeAndZetaSoftConditionsService.ZetaCalibrantR2ValidWithinRecordingGroup(recordings, out string failMessage);
                _addFailMessageIfExists(dataQualityCheckResults, failMessage, recordingType);
            }

            return allConditionsValid;
        }

        public bool CheckRecordingHardConditions(CalibrationType calibrationType,
                                                 Recording recording,
                                                 List<FailedRecordingDataQualityCheckResult> dataQualityCheckResults)
        {
            bool allConditionsValid = true;
            // The handle is created once and attached to every failure from this recording, so
            // each result names the recording it came from.
            ProjectItemHandle recordingHandle = _projectItemHandleService.CreateHandle(recording);

            allConditionsValid &= _sharedHardConditionsService.VoltageNonZero(recording, out string failMessage);
            _addFailMessageIfExists(dataQualityCheckResults, recordingHandle, failMessage);

            return allConditionsValid;
        }

        public bool CheckRecordingSoftConditions(CalibrationType calibrationType,
                                                 Recording recording,
                                                 List<FailedRecordingDataQualityCheckResult> dataQualityCheckResults)
        {
            bool allConditionsValid = true;
            ProjectItemHandle recordingHandle = _projectItemHandleService.CreateHandle(recording);

            // Both soft checks always run, and the rate message is added before the count message.
            allConditionsValid &= _sharedSoftConditionsService.ParticleRateValid(recording, out string failMessage_rateValid);
            allConditionsValid &= _sharedSoftConditionsService.ParticleCountValid(recording, out string failMessage_countValid);
            _addFailMessageIfExists(dataQualityCheckResults, recordingHandle, failMessage_rateValid);
            _addFailMessageIfExists(dataQualityCheckResults, recordingHandle, failMessage_countValid);

            return allConditionsValid;
        }
    }
}

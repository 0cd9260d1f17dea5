/*
 * Shows hard or soft recording-group check failures, limited to one recording type, as an
 * indicator. The base class calls RespondToUpdateInResults when the calibration results update,
 * and this override rebuilds the message list and the visibility.
 */
using Avalonia.Media;
using WellaRia.DomainEvents.Recordings;
using WellaRia.Entities.Measurements.Calibration.Validation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GUI.ViewModels.ProjectItems
{
    public class FailedConditionsGroupIndicatorViewModel : FailedConditionsIndicatorViewModel
    {
        private RecordingType _recordingType;
        public FailedConditionsGroupIndicatorViewModel(ICalibrationConfigurationValidityResultsGetter calibrationResults, TestFailureTypes conditionFailureType, RecordingType recordingType, IImage icon) : base(calibrationResults, conditionFailureType, icon)
        {
            _recordingType = recordingType;
        }

        protected sealed override void RespondToUpdateInResults()
        {
            var resultsGetter = CalibrationResults.DataQualityCheckResults;

            IEnumerable<WellaRia.Entities.Measurements.Validation.FailedRecordingGroupDataQualitycheckResult> failedResults;
            switch (FailureType)
            {
                case TestFailureTypes.HardFailure:
                    // Only groups whose RecordingType matches the one given at construction count.
                    // For example, with failures for two recording types, only the matching type's
                    // messages are kept.
                    failedResults = resultsGetter.FailedRecordingGroupHardConditionChecks.Where(f => f.RecordingType == _recordingType);
                    break;
                case TestFailureTypes.SoftFailure:
                    failedResults = resultsGetter.FailedRecordingGroupSoftConditionChecks.Where(f => f.RecordingType == _recordingType);
                    break;
                default:
                    // Any failure type other than hard or soft has no result list here and throws.
                    throw new Exception();
            }

            FailedConditionMessages = (from fm in failedResults select fm.FailMessage).ToList();
            // Visible exactly when at least one message remains after filtering.
            IndicatorVisible = FailedConditionMessages.Any();
        }
    }
}

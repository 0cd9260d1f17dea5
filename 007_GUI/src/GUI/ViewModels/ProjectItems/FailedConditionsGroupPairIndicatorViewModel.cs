/*
 * Shows hard or soft recording-group-pair check failures as an indicator, with no filtering by
 * recording or type. On each results update from the base class, the message list is replaced with
 * a freshly built one.
 */
using Avalonia.Media;
using WellaRia.DomainEvents.Recordings;
using WellaRia.Entities.Measurements.Calibration.Validation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GUI.ViewModels.ProjectItems
{
    public class FailedConditionsGroupPairIndicatorViewModel : FailedConditionsIndicatorViewModel
    {
        public FailedConditionsGroupPairIndicatorViewModel(ICalibrationConfigurationValidityResultsGetter calibrationResults, TestFailureTypes conditionFailureType, IImage icon) : base(calibrationResults, conditionFailureType, icon)
        {
        }

        protected sealed override void RespondToUpdateInResults()
        {
            var formFailureResults = CalibrationResults.FormValidityResults.FailedFormValidationResults;
            // A new list is created on each update, so messages from earlier results never
            // accumulate.
            FailedConditionMessages = new List<string>();
            var resultsGetter = CalibrationResults.DataQualityCheckResults;

            IEnumerable<WellaRia.Entities.Measurements.Calibration.Validation.FailedRecordingGroupPairDataQualityCheckResult> failedResults;
            switch (FailureType)
            {
                case TestFailureTypes.HardFailure:
                    // Form validation failures appear only in the hard indicator, and they are
                    // listed ahead of the pair check messages.
                    if (formFailureResults.Any())
                    {
                        FailedConditionMessages.AddRange((from ff in formFailureResults select ff.Message).ToList());
                    }
                    failedResults = resultsGetter.FailedRecordingGroupPairHardConditionChecks;
                    break;
                case TestFailureTypes.SoftFailure:
                    failedResults = resultsGetter.FailedRecordingGroupPairSoftConditionChecks;
                    break;
                default:
                    throw new Exception();
            }

            // Pair check messages are appended after any form messages; the indicator shows when
            // either source produced at least one.
            FailedConditionMessages.AddRange((from fm in failedResults select fm.FailMessage).ToList());

            IndicatorVisible = FailedConditionMessages.Any();
        }
    }
}

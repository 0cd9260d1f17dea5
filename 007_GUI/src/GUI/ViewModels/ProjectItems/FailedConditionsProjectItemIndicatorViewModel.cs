/*
 * Shows hard or soft data quality failures for one recording, identified by its project item
 * handle, as an indicator. On each results update from the base class, it selects the hard or soft
 * result list and keeps only the entries for this handle.
 */
using Avalonia.Media;
using WellaRia.Entities.Measurements.Calibration.Validation;
using WellaRia.ValueObjects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GUI.ViewModels.ProjectItems
{
    public class FailedConditionsProjectItemIndicatorViewModel : FailedConditionsIndicatorViewModel
    {
        private readonly ProjectItemHandle _projectItemHandle;

        public FailedConditionsProjectItemIndicatorViewModel(ProjectItemHandle projectItemHandle, ICalibrationConfigurationValidityResultsGetter calibrationResults, TestFailureTypes conditionFailureType, IImage icon) : base(calibrationResults, conditionFailureType, icon)
        {
            _projectItemHandle = projectItemHandle;
        }

        protected sealed override void RespondToUpdateInResults()
        {
            var resultsGetter = CalibrationResults.DataQualityCheckResults;

            IReadOnlyList<WellaRia.Entities.Measurements.Validation.FailedRecordingDataQualityCheckResult> failedResults;
            switch (FailureType)
            {
                case TestFailureTypes.HardFailure:
                    failedResults = resultsGetter.FailedRecordingHardConditionResults;
                    break;
                case TestFailureTypes.SoftFailure:
                    failedResults = resultsGetter.FailedRecordingSoftConditionResults;
                    break;
                default:
                    throw new Exception();
            }

            // Filtering by RecordingHandle means failures of other recordings never light up this
            // item's indicator; ToList materialises the subset once.
            failedResults = (from d in failedResults where d.RecordingHandle == _projectItemHandle select d).ToList();

            FailedConditionMessages = (from fm in failedResults select fm.FailMessage).ToList();
            // Visible when this recording has at least one failure of the chosen kind.
            IndicatorVisible = failedResults.Any();
        }
    }
}

/*
 * Builds failed-condition indicators at three scopes, each in a hard and a soft variant: a single
 * project item identified by its handle, a pair of groups, and one group chosen by recording type.
 * Every method reads from a validity results getter passed in by the caller.
 */
using WellaRia.DomainEvents.Recordings;
using WellaRia.Entities.Measurements.Calibration.Validation;
using WellaRia.ValueObjects;

namespace GUI.ViewModels.ProjectItems
{
    public interface IFailedConditionsIndicatorViewModelFactory
    {
        /// <summary>
        /// Item-scoped indicators need the handle to find that item's results.
        /// </summary>
        public IFailedConditionsIndicatorViewModel CreateFailedHardConditionProjectItemIndicatorViewModel(
            ProjectItemHandle projectItemHandle,
            ICalibrationConfigurationValidityResultsGetter configurationValidityResults);

        public IFailedConditionsIndicatorViewModel CreateFailedSoftConditionProjectItemIndicatorViewModel(
            ProjectItemHandle projectItemHandle,
            ICalibrationConfigurationValidityResultsGetter configurationValidityResults);

        /// <summary>
        /// Group-pair variants take no handle or type, only the results.
        /// </summary>
        public IFailedConditionsIndicatorViewModel CreateFailedHardConditionGroupPairIndicatorViewModel(
            ICalibrationConfigurationValidityResultsGetter configurationValidityResults);

        public IFailedConditionsIndicatorViewModel CreateFailedSoftConditionGroupPairIndicatorViewModel(
            ICalibrationConfigurationValidityResultsGetter configurationValidityResults);

        /// <summary>
        /// The recording type picks which group the indicator covers.
        /// </summary>
        public IFailedConditionsIndicatorViewModel CreateFailedHardConditionGroupIndicatorViewModel(
            ICalibrationConfigurationValidityResultsGetter configurationValidityResults,
            RecordingType recordingType);

        public IFailedConditionsIndicatorViewModel CreateFailedSoftConditionGroupIndicatorViewModel(
            ICalibrationConfigurationValidityResultsGetter configurationValidityResults,
            RecordingType recordingType);
    }
}

/*
 * Builds the failed-condition indicator view models in three scopes: single project item,
 * recording group of one type, and recording group pair. Each scope has a hard and a soft variant.
 * The hard variants get the hard-conditions icon and the soft variants the soft-conditions icon,
 * both loaded from assets embedded in the GUI assembly through avares URIs. The factory holds no
 * state; every call opens the asset stream and decodes a new Bitmap, so indicators never share an
 * icon instance.
 */
using Avalonia.Media.Imaging;
using WellaRia.DomainEvents.Recordings;
using WellaRia.Entities.Measurements.Calibration.Validation;
using WellaRia.ValueObjects;
using System;

namespace GUI.ViewModels.ProjectItems
{
    public class FailedConditionsIndicatorViewModelFactory : IFailedConditionsIndicatorViewModelFactory
    {
        public IFailedConditionsIndicatorViewModel CreateFailedHardConditionProjectItemIndicatorViewModel(ProjectItemHandle projectItemHandle, ICalibrationConfigurationValidityResultsGetter configurationValidityResults)
        {
            // The returned indicator subscribes to the results' update event in its base
            // constructor, so callers must dispose it to unsubscribe.
            return new FailedConditionsProjectItemIndicatorViewModel(projectItemHandle, configurationValidityResults, TestFailureTypes.HardFailure, new Bitmap(Avalonia.Platform.AssetLoader.Open(new Uri($"avares://GUI/Assets/Brirorex_ISD2_hard_conditions_icon_V1.png"))));
        }

        public IFailedConditionsIndicatorViewModel CreateFailedSoftConditionProjectItemIndicatorViewModel(ProjectItemHandle projectItem, ICalibrationConfigurationValidityResultsGetter configurationValidityResults)
        {
            // Same handle and results wiring as the hard variant; only the failure type and the
            // icon differ.
            return new FailedConditionsProjectItemIndicatorViewModel(projectItem, configurationValidityResults, TestFailureTypes.SoftFailure, new Bitmap(Avalonia.Platform.AssetLoader.Open(new Uri($"avares://GUI/Assets/Brirorex_ISD2_soft_conditions_icon_V1.png"))));
        }

        public IFailedConditionsIndicatorViewModel CreateFailedHardConditionGroupIndicatorViewModel(ICalibrationConfigurationValidityResultsGetter configurationValidityResults, RecordingType recordingType) 
        { 
            // The recording type is passed through so that the group indicator keeps only failures
            // of that type.
            return new FailedConditionsGroupIndicatorViewModel(configurationValidityResults, TestFailureTypes.HardFailure, recordingType, new Bitmap(Avalonia.Platform.AssetLoader.Open(new Uri($"avares://GUI/Assets/Brirorex_ISD2_hard_conditions_icon_V1.png"))));
        }

        public IFailedConditionsIndicatorViewModel CreateFailedSoftConditionGroupIndicatorViewModel(ICalibrationConfigurationValidityResultsGetter configurationValidityResults, RecordingType recordingType) 
        {
            return new FailedConditionsGroupIndicatorViewModel(configurationValidityResults, TestFailureTypes.SoftFailure, recordingType, new Bitmap(Avalonia.Platform.AssetLoader.Open(new Uri($"avares://GUI/Assets/Brirorex_ISD2_soft_conditions_icon_V1.png"))));
        }

        public IFailedConditionsIndicatorViewModel CreateFailedHardConditionGroupPairIndicatorViewModel(ICalibrationConfigurationValidityResultsGetter configurationValidityResults) 
        {
            // Group pair indicators need no handle or type; the hard variant also carries form
            // validation failures.
            return new FailedConditionsGroupPairIndicatorViewModel(configurationValidityResults, TestFailureTypes.HardFailure, new Bitmap((Avalonia.Platform.AssetLoader.Open(new Uri($"avares://GUI/Assets/Brirorex_ISD2_hard_conditions_icon_V1.png")))));
        }

        public IFailedConditionsIndicatorViewModel CreateFailedSoftConditionGroupPairIndicatorViewModel(ICalibrationConfigurationValidityResultsGetter configurationValidityResults) 
        {
            return new FailedConditionsGroupPairIndicatorViewModel(configurationValidityResults, TestFailureTypes.SoftFailure, new Bitmap((Avalonia.Platform.AssetLoader.Open(new Uri($"avares://GUI/Assets/Brirorex_ISD2_soft_conditions_icon_V1.png")))));
        }
    }
}

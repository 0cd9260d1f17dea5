/*
 * Chooses which list of calibration measurements a selection dialog shows, based on the
 * calibration type in the shared configuration, and tracks whether a validity test is running. The
 * constructor keeps both candidate lists and subscribes to configuration and validity-result
 * events. Each handler recomputes one property and raises PropertyChanged for it so bindings
 * refresh. Dispose removes both subscriptions and disposes the four indicator view models and
 * every item in the four item lists, so the owner must call it once the dialog is finished.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reactive;
using GUI.ViewModels.ProjectItems;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Measurements.Calibration.Validation;
using ReactiveUI;

namespace GUI.ViewModels.DialogWindows
{
    public class CalibratedMeasurementSelectionViewModel : ICalibratedMeasurementSelectionViewModel
    {
        /// <summary>
        /// Source of the test-running flag; its StatusChanged event drives TestInProgress.
        /// </summary>
        private readonly ICalibrationConfigurationValidityResultsGetter _validityResults;
        /// <summary>
        /// Both candidate lists are kept for the object's lifetime so a later configuration change
        /// can switch between them and Dispose can reach items in the list not currently shown.
        /// </summary>
        private readonly IEnumerable<IMultiSelectProjectItemViewModel> _availableSizeAndConcentrationCalibrationMeasurements;
        private readonly IEnumerable<IMultiSelectProjectItemViewModel> _availableSizeAndZetaCalibrationMeasurements;
        private readonly IUserDefinedCalibrationConfig _configuration;

        public CalibratedMeasurementSelectionViewModel(
            IEnumerable<IMultiSelectProjectItemViewModel> availableCalibrationRecordings,
            IEnumerable<IMultiSelectProjectItemViewModel> availableSampleRecordings,
            IEnumerable<IMultiSelectProjectItemViewModel> availableSizeAndConcentrationCalibrationMeasurements,
            IEnumerable<IMultiSelectProjectItemViewModel> availableSizeAndZetaCalibrationMeasurements,
            IFailedConditionsIndicatorViewModel failedCalibrationHardConditionsIndicatorViewModel,
            IFailedConditionsIndicatorViewModel failedSampleHardConditionsIndicatorViewModel,
            IFailedConditionsIndicatorViewModel failedCalibrationSoftConditionsIndicatorViewModel,
            IFailedConditionsIndicatorViewModel failedSampleSoftConditionsIndicatorViewModel,
            ICalibrationConfigurationValidityResultsGetter validityResults,
            IUserDefinedCalibrationConfig configuration)
        {
            _configuration = configuration;
            _configuration.ConfigurationChanged += _calibrationConfigChangedHandler;
            this._availableSizeAndConcentrationCalibrationMeasurements =
                availableSizeAndConcentrationCalibrationMeasurements;
            _availableSizeAndZetaCalibrationMeasurements = availableSizeAndZetaCalibrationMeasurements;
            // Any calibration type other than SizeAndConcentration falls to the size-and-zeta
            // list; the change handler below repeats the same rule.
            if (_configuration.CalibrationType == CalibrationType.SizeAndConcentration)
            {
                AvailableCalibrationMeasurements = availableSizeAndConcentrationCalibrationMeasurements;
            }
            else
            {
                AvailableCalibrationMeasurements = availableSizeAndZetaCalibrationMeasurements;
            }

            AvailableSampleRecordings = availableSampleRecordings;
            AvailableCalibrationRecordings = availableCalibrationRecordings;
            FailedCalibrationHardConditionsIndicatorViewModel = failedCalibrationHardConditionsIndicatorViewModel;
            FailedSampleHardConditionsIndicatorViewModel = failedSampleHardConditionsIndicatorViewModel;
            FailedCalibrationSoftConditionsIndicatorViewModel = failedCalibrationSoftConditionsIndicatorViewModel;
            FailedSampleSoftConditionsIndicatorViewModel = failedSampleSoftConditionsIndicatorViewModel;
            _validityResults = validityResults;
            // TestInProgress is not read from validityResults here, so it stays false until the
            // first StatusChanged arrives.
            _validityResults.StatusChanged += _validityResultsUpdatedEventHandler;
        }

        /// <summary>
        /// Copies the flag before notifying, so a binding that re-reads TestInProgress sees the new
        /// value.
        /// </summary>
        private void _validityResultsUpdatedEventHandler(object? sender, EventArgs e)
        {
            TestInProgress = _validityResults.TestInProgress;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TestInProgress)));
        }

        /// <summary>
        /// The list is swapped by reference, not rebuilt, so switching to size-and-zeta and back
        /// shows the very same item objects with their state intact.
        /// </summary>
        private void _calibrationConfigChangedHandler(object? sender, EventArgs e)
        {
            if (_configuration.CalibrationType == CalibrationType.SizeAndConcentration)
            {
                AvailableCalibrationMeasurements = _availableSizeAndConcentrationCalibrationMeasurements;

            }
            else
            {
                AvailableCalibrationMeasurements = _availableSizeAndZetaCalibrationMeasurements;
            }
            
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(AvailableCalibrationMeasurements)));
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Unsubscribing first stops the two handlers from running while items are being disposed.
        /// Items from both calibration lists are disposed, not AvailableCalibrationMeasurements,
        /// because that property always points at one of those two lists and would otherwise be
        /// disposed twice or miss the other.
        /// </summary>
        public void Dispose()
        {
            _validityResults.StatusChanged -= _validityResultsUpdatedEventHandler;
            _configuration.ConfigurationChanged -= _calibrationConfigChangedHandler;
            FailedCalibrationHardConditionsIndicatorViewModel.Dispose();
            FailedSampleHardConditionsIndicatorViewModel.Dispose();
            FailedCalibrationSoftConditionsIndicatorViewModel.Dispose();
            FailedSampleSoftConditionsIndicatorViewModel.Dispose();
            foreach (var projectItemViewModel in _availableSizeAndConcentrationCalibrationMeasurements)
            {
                projectItemViewModel.Dispose();
            }

            foreach (var projectItemViewModel in _availableSizeAndZetaCalibrationMeasurements)
            {
                projectItemViewModel.Dispose();
            }
            
            foreach (var projectItemViewModel in AvailableSampleRecordings)
            {
                projectItemViewModel.Dispose();
            }

            foreach (var projectItemViewModel in AvailableCalibrationRecordings)
            {
                projectItemViewModel.Dispose();
            }
        }

        public IFailedConditionsIndicatorViewModel FailedCalibrationHardConditionsIndicatorViewModel { get; }
        public IFailedConditionsIndicatorViewModel FailedSampleHardConditionsIndicatorViewModel { get; }
        public IFailedConditionsIndicatorViewModel FailedCalibrationSoftConditionsIndicatorViewModel { get; }
        public IFailedConditionsIndicatorViewModel FailedSampleSoftConditionsIndicatorViewModel { get; }
        public IEnumerable<IMultiSelectProjectItemViewModel> AvailableCalibrationRecordings { get; }
        public IEnumerable<IMultiSelectProjectItemViewModel> AvailableSampleRecordings { get; }
        /// <summary>
        /// Private setter: changed only by the constructor and the configuration change handler.
        /// </summary>
        public IEnumerable<IMultiSelectProjectItemViewModel> AvailableCalibrationMeasurements { get; private set; }
        public bool TestInProgress { get; private set; }
    }
}

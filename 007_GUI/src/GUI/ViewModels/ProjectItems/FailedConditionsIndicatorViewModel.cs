using Avalonia.Media;
using WellaRia.Entities.Measurements.Calibration.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GUI.ViewModels.ProjectItems
{
    /// <summary>
    /// View model responsible for displaying the failed conditions indicator.
    /// </summary>
    public abstract class FailedConditionsIndicatorViewModel
        : IFailedConditionsIndicatorViewModel
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// The List of failed condition messages.
        /// </summary>
        public List<string> FailedConditionMessages { get; protected set; }

        /// <summary>
        /// Indicator that determines whether the indicator should be visible.
        /// </summary>
        public bool IndicatorVisible { get; protected set; }

        /// <summary>
        /// The icon that represents the failed conditions.
        /// </summary>
        public IImage Icon { get; }

        /// <summary>
        /// The results of the calibration configuration validity checks.
        /// </summary>
        protected ICalibrationConfigurationValidityResultsGetter CalibrationResults;

        /// <summary>
        /// The type of failure that is being indicated.
        /// </summary>
        protected TestFailureTypes FailureType;

        /// <summary>
        /// Respond to updates in the calibration results.
        /// </summary>
        protected abstract void RespondToUpdateInResults();

        /// <summary>
        /// Helper method to respond to updates in the calibration results.
        /// </summary>
        private void _respondToUpdateInResults(object? sender, EventArgs e)
        {
            // The subclass updates its state first, so the view reads fresh values. Subclasses
            // need not raise these two notifications themselves.
            RespondToUpdateInResults();
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IndicatorVisible)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FailedConditionMessages)));
        }

        /// <summary>
        /// No initial RespondToUpdateInResults call is made, so IndicatorVisible is false and
        /// FailedConditionMessages is null until the first ResultsUpdated.
        /// </summary>
        public FailedConditionsIndicatorViewModel(ICalibrationConfigurationValidityResultsGetter calibrationResults, TestFailureTypes conditionFailureType, IImage icon)
        {
            Icon = icon;
            CalibrationResults = calibrationResults;
            CalibrationResults.ResultsUpdated += _respondToUpdateInResults;
            FailureType = conditionFailureType;
        }

        /// <summary>
        /// Only unsubscribes; the results getter is shared and is not disposed here.
        /// </summary>
        public void Dispose()
        {
            CalibrationResults.ResultsUpdated -= _respondToUpdateInResults;
        }
    }
}

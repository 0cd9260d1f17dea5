/*
 * Declares the view model for choosing calibration measurements, sample recordings and calibration
 * recordings for a calibrated measurement, along with the factory that builds it. It raises
 * property-change notifications and its owner must dispose it. Four failed-condition indicators
 * split results two ways, hard versus soft and calibration versus sample, and TestInProgress
 * reports whether a check is running.
 */
using GUI.ViewModels.ProjectItems;
using WellaRia.DomainEvents.Recordings;
using WellaRia.DomainEvents;
using WellaRia.Entities.Measurements.Calibration;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.ValueObjects;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using WellaRia.Entities.Measurements.Calibration.Validation;

namespace GUI.ViewModels.DialogWindows;

public interface ICalibratedMeasurementSelectionViewModel : INotifyPropertyChanged, IDisposable
{
	public IFailedConditionsIndicatorViewModel FailedCalibrationHardConditionsIndicatorViewModel { get; }
	public IFailedConditionsIndicatorViewModel FailedSampleHardConditionsIndicatorViewModel { get; }
	public IFailedConditionsIndicatorViewModel FailedCalibrationSoftConditionsIndicatorViewModel { get; }
	public IFailedConditionsIndicatorViewModel FailedSampleSoftConditionsIndicatorViewModel { get; }
	public IEnumerable<IMultiSelectProjectItemViewModel> AvailableCalibrationMeasurements { get; }
	public IEnumerable<IMultiSelectProjectItemViewModel> AvailableSampleRecordings { get; }
	public IEnumerable<IMultiSelectProjectItemViewModel> AvailableCalibrationRecordings { get; }
	public bool TestInProgress { get; }
}

public interface ICalibratedMeasurementSelectionViewModelFactory
{
	/// <summary>
	/// Takes the candidate recordings, two separate measurement lists (size-and-concentration and
	/// size-and-zeta calibrations), the user's calibration configuration and a validity results
	/// getter, which is the same type the failed-condition indicator factory reads.
	/// </summary>
	public ICalibratedMeasurementSelectionViewModel CreateCalibratedMeasurementSelectionViewModel(
		IEnumerable<Recording> availableSampleRecordings, 
		IEnumerable<Recording> availableCalibrationRecordings,
		IEnumerable<Measurement> availableSizeAndConcentrationCalibrationMeasurements,
		IEnumerable<Measurement> availableSizeAndZetaCalibrationMeasurements, 
		UserDefinedCalibrationConfig calibrationConfig,
        ICalibrationConfigurationValidityResultsGetter validityResults);
		
}

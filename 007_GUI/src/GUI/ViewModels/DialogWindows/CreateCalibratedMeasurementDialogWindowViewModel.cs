/*
 * Backs the dialog for creating a calibrated measurement as a thin layer over a shared calibration
 * configuration and its validity results. Editable properties write straight through to the
 * configuration and raise PropertyChanged. The configuration's change event recomputes which zeta
 * inputs are visible and the nanopore label, and the validity results' status event refreshes the
 * test-progress and pass flags. A two-option slider edits the calibration type through that same
 * property, and Dispose detaches both event handlers and disposes the child view models it was
 * given.
 */
using System.ComponentModel;
using System;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Measurements.Calibration.Validation;
using WellaRia.Services.Recordings;
using ReactiveUI;
using GUI.ViewModels.ProjectItems;

namespace GUI.ViewModels.DialogWindows;

public class CreateCalibratedMeasurementDialogWindowViewModel : ICreateCalibratedMeasurementDialogWindowViewModel
{
    private readonly ICalibrationConfigurationValidityResultsGetter _validityResults;
    private IUserDefinedCalibrationConfig _calibrationConfig;

    /// <summary>
    /// Built over SelectedCalibrationType's getter and setter, so changes made with the slider go
    /// through that property and update the configuration.
    /// </summary>
    private readonly TwoOptionSliderButtonViewModel<CalibrationType> _calibrationTypeSliderViewModel;

    private void _validityResultsUpdatedEventHandler(object sender, EventArgs e)
    {
        // Both flags are copied from the validity results on each status event, and a null IsValid
        // counts as not passed.
        TestInProgress = _validityResults.TestInProgress;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TestInProgress)));

        AllTestsPassed = _validityResults.IsValid.GetValueOrDefault();
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(AllTestsPassed)));
    }

    private void _calibrationConfigChangedHandler(object sender, EventArgs e)
    {
        // Until the first ConfigurationChanged event these flags stay false and the label keeps
        // its initial value, so the zeta inputs start hidden.
        NanoporeZetaIsVisible = _calibrationConfig.NanoporeZetaRequired();
        CalibrationParticleZetaIsVisible = _calibrationConfig.CalibrationParticleZetaRequired();
        NanoporeZetaLabel = $"{DeviceTypeService.GetChipOrNanoporeLabel(_calibrationConfig.DeviceType)} Zeta";

        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(NanoporeZetaIsVisible)));
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CalibrationParticleZetaIsVisible)));
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(NanoporeZetaLabel)));
    }

    /// <summary>
    /// Starts as the label for an empty device type and is replaced with the configured device
    /// type's label on each configuration change.
    /// </summary>
    public string NanoporeZetaLabel { get; private set; } =
        $"{DeviceTypeService.GetChipOrNanoporeLabel(string.Empty)} Zeta";

    public CreateCalibratedMeasurementDialogWindowViewModel(IButtonViewModel confirmButtonViewModel,
        IButtonViewModel cancelButtonViewModel,
        IButtonViewModel performDataQualityCheckButtonViewModel,
        ICalibratedMeasurementSelectionViewModel selectionViewModel,
        IFailedConditionsIndicatorViewModel failedHardConditionsGroupPairIndicatorViewModel,
        IFailedConditionsIndicatorViewModel failedSoftConditionsGroupPairIndicatorViewModel,
        IUserDefinedCalibrationConfig calibrationConfig,
        ICalibrationConfigurationValidityResultsGetter validityResults)
    {
        ConfirmButtonViewModel = confirmButtonViewModel;
        CancelButtonViewModel = cancelButtonViewModel;
        PerformDataQualityCheckButtonViewModel = performDataQualityCheckButtonViewModel;
        SelectionViewModel = selectionViewModel;
        FailedHardConditionsGroupPairIndicatorViewModel = failedHardConditionsGroupPairIndicatorViewModel;
        FailedSoftConditionsGroupPairIndicatorViewModel = failedSoftConditionsGroupPairIndicatorViewModel;
        _calibrationConfig = calibrationConfig;
        // The configuration and the validity results hold references to these handlers until
        // Dispose removes them, so Dispose must unsubscribe every handler added here.
        _calibrationConfig.ConfigurationChanged += _calibrationConfigChangedHandler;

        _validityResults = validityResults;
        _validityResults.StatusChanged += _validityResultsUpdatedEventHandler;

        _calibrationTypeSliderViewModel = new TwoOptionSliderButtonViewModel<CalibrationType>(
            () => SelectedCalibrationType,
            value => SelectedCalibrationType = value,
            CalibrationType.SizeAndConcentration, CalibrationType.SizeAndZeta,
            "Size & Concentration", "Size & Zeta");
    }

    /// <summary>
    /// Disposes the indicator and selection view models passed in, but not the button view models.
    /// It then detaches from the configuration and the validity results so their later events no
    /// longer reach this instance.
    /// </summary>
    public void Dispose()
    {
        FailedHardConditionsGroupPairIndicatorViewModel.Dispose();
        FailedSoftConditionsGroupPairIndicatorViewModel.Dispose();
        SelectionViewModel.Dispose();
        _validityResults.StatusChanged -= _validityResultsUpdatedEventHandler;
        _calibrationConfig.ConfigurationChanged -= _calibrationConfigChangedHandler;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public IButtonViewModel ConfirmButtonViewModel { get; }
    public IButtonViewModel CancelButtonViewModel { get; }
    public IButtonViewModel PerformDataQualityCheckButtonViewModel { get; }
    public ICalibratedMeasurementSelectionViewModel SelectionViewModel { get; }

    /// <summary>
    /// These setters don't compare old and new values, so each assignment raises PropertyChanged
    /// even when nothing changed.
    /// </summary>
    public string CalibratedMeasurementName
    {
        get => _calibrationConfig.CalibratedMeasurementName;
        set
        {
            _calibrationConfig.CalibratedMeasurementName = value;
            PropertyChanged?.Invoke(this,
                new PropertyChangedEventArgs(nameof(CalibratedMeasurementName)));
        }
    }

    public double? CalibrationParticleZetaMean
    {
        get => _calibrationConfig.CalibrationParticleZetaMean_mV;
        set
        {
            _calibrationConfig.CalibrationParticleZetaMean_mV = value;
            PropertyChanged?.Invoke(this,
                new PropertyChangedEventArgs(nameof(CalibrationParticleZetaMean)));
        }
    }

    public double? NanoporeZeta
    {
        get => _calibrationConfig.NanoporeZeta_mV;
        set
        {
            _calibrationConfig.NanoporeZeta_mV = value;
            PropertyChanged?.Invoke(this,
                new PropertyChangedEventArgs(nameof(NanoporeZeta)));
        }
    }

    /// <summary>
    /// Besides its own notification, the setter tells the slider to refresh its selection. This
    /// keeps both controls in step whether the change came from the slider or from a binding.
    /// </summary>
    public CalibrationType SelectedCalibrationType
    {
        get => _calibrationConfig.CalibrationType;
        set
        {
            _calibrationConfig.CalibrationType = value;
            PropertyChanged?.Invoke(this,
                new PropertyChangedEventArgs(nameof(SelectedCalibrationType)));
            _calibrationTypeSliderViewModel.NotifySelectionChanged();
        }
    }

    public ISliderButtonViewModel CalibrationTypeSliderViewModel =>
        _calibrationTypeSliderViewModel;

    public bool AllTestsPassed { get; private set; }
    public bool TestInProgress { get; private set; }
    public bool CalibrationParticleZetaIsVisible { get; private set; }
    public bool NanoporeZetaIsVisible { get; private set; }

    public IFailedConditionsIndicatorViewModel FailedHardConditionsGroupPairIndicatorViewModel { get; }
    public IFailedConditionsIndicatorViewModel FailedSoftConditionsGroupPairIndicatorViewModel { get; }
}

/*
 * Stands in for the create-calibrated-measurement dialog with fixed names, labels and visibility
 * flags, plus mock buttons, a selection model and condition indicators. Its only live link is the
 * calibration type slider, which reads and writes SelectedCalibrationType through two lambdas set
 * up in the constructor. Change notifications are discarded, so a bound view does not see later
 * changes to any property.
 */
using System.ComponentModel;
using Avalonia.Controls;
using Avalonia.Media;
using GUI.Services.MockServices;
using GUI.ViewModels.DialogWindows;
using GUI.ViewModels.ProjectItems;
using GUI.ViewModels.MockPreviewerViewModels.ProjectSection;

namespace GUI.ViewModels.MockPreviewerViewModels.DialogWindows;

public class MockCreateCalibratedMeasurementDialogWindowViewModel : ICreateCalibratedMeasurementDialogWindowViewModel
{
    public IButtonViewModel ConfirmButtonViewModel { get; } = new MockButtonViewModel(text: "Calibrate");
    public IButtonViewModel CancelButtonViewModel { get; } = new MockButtonViewModel(text: "Cancel");
    public ICalibratedMeasurementSelectionViewModel SelectionViewModel { get; } = new MockCalibratedMeasurementSelectionViewModel();
    public double? CalibrationParticleZetaMean { get; set; }
    public double? NanoporeZeta { get; set; }
    public string? CalibratedMeasurementName { get; set; } = "Test Calibration";
    public string? NanoporeZetaLabel { get; } = "Nanopore Zeta";
    public bool NanoporeZetaIsVisible { get; } = true;
    public bool CalibrationParticleZetaIsVisible { get; } = true;
    public IButtonViewModel PerformDataQualityCheckButtonViewModel { get; } = new MockButtonViewModel(text: "Check Selection");
    /// <summary>
    /// Starts on SizeAndZeta, the second option handed to the slider.
    /// </summary>
    public CalibrationType SelectedCalibrationType { get; set;} = CalibrationType.SizeAndZeta;
    public bool AllTestsPassed { get; } = true;
    public bool TestInProgress { get; }
    public ISliderButtonViewModel CalibrationTypeSliderViewModel { get; }
    public IFailedConditionsIndicatorViewModel FailedHardConditionsGroupPairIndicatorViewModel { get; } = new MockFailedHardConditionsIndicatorViewModel();
    public IFailedConditionsIndicatorViewModel FailedSoftConditionsGroupPairIndicatorViewModel { get; } = new MockFailedSoftConditionsIndicatorViewModel();

    public MockCreateCalibratedMeasurementDialogWindowViewModel()
    {
        // Built in the constructor because the lambdas use the instance property, which a property
        // initializer cannot reference. Values and labels pair in order: SizeAndConcentration with
        // "Size & Concentration", SizeAndZeta with "Size & Zeta".
        CalibrationTypeSliderViewModel = new TwoOptionSliderButtonViewModel<CalibrationType>(() => SelectedCalibrationType, value
            => SelectedCalibrationType = value, CalibrationType.SizeAndConcentration, CalibrationType.SizeAndZeta,
            "Size & Concentration", "Size & Zeta");
    }

    /// <summary>
    /// Holds nothing to release.
    /// </summary>
    public void Dispose()
    {
    }

    public event PropertyChangedEventHandler? PropertyChanged { add { } remove { } }
}

/*
 * Contract for the dialog that creates a calibrated measurement. It wraps the selection view
 * model, names the result and picks a calibration type through a slider, and it takes optional
 * zeta inputs that have their own visibility flags. A data-quality check button drives
 * TestInProgress and AllTestsPassed, and group-pair indicators report hard and soft failures. It
 * must be disposed.
 */
using System;
using System.ComponentModel;
using GUI.ViewModels.ProjectItems;

namespace GUI.ViewModels.DialogWindows;

public interface ICreateCalibratedMeasurementDialogWindowViewModel : IDisposable, INotifyPropertyChanged
{
    public IButtonViewModel ConfirmButtonViewModel { get; }
    public IButtonViewModel CancelButtonViewModel { get; }
	public IButtonViewModel PerformDataQualityCheckButtonViewModel { get; }
    public ICalibratedMeasurementSelectionViewModel SelectionViewModel { get;}
	public string CalibratedMeasurementName { get; set; }
	public double? CalibrationParticleZetaMean { get; set; }
	public double? NanoporeZeta { get; set; }
	public string NanoporeZetaLabel { get; }
	public CalibrationType SelectedCalibrationType { get; set; }
	public ISliderButtonViewModel CalibrationTypeSliderViewModel { get; }
	public bool AllTestsPassed { get; }
	public bool TestInProgress { get; }
	public bool CalibrationParticleZetaIsVisible { get; }
	public bool NanoporeZetaIsVisible { get; }
    public IFailedConditionsIndicatorViewModel FailedHardConditionsGroupPairIndicatorViewModel { get; }
    public IFailedConditionsIndicatorViewModel FailedSoftConditionsGroupPairIndicatorViewModel { get; }
}

/*
 * Exposes the project panel's four item lists (calibration and sample recordings, calibration and
 * calibrated measurements), the project name with an edit command, an open button, the details
 * widget, and busy and details flags. PropertyChanged is declared directly because the interface
 * does not extend INotifyPropertyChanged.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace GUI.ViewModels.ProjectSection;

public interface IProjectSectionViewModel
{
    public event	PropertyChangedEventHandler? PropertyChanged;

    public IEnumerable<ProjectItems.IProjectSectionItemViewModel> CalibrationRecordings { get; }
    public IEnumerable<ProjectItems.IProjectSectionItemViewModel> SampleRecordings { get; }
    public IEnumerable<ProjectItems.IProjectSectionItemViewModel> CalibrationMeasurements { get; }
    public IEnumerable<ProjectItems.IProjectSectionItemViewModel> CalibratedMeasurements { get; }
    public IButtonViewModel OpenProjectButton { get; }
    public ICommand EditProjectNameCommand { get; }
    public string ProjectName { get; }
    public bool ProjectOpen { get; }
    public DetailsWidgetViewModel DetailsWidgetViewModel { get; }
    public bool IsBusy { get; }
    public bool ShowDetails { get; }
}

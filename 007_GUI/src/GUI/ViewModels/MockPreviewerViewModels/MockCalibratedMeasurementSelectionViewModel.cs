/*
 * Provides a fixed calibrated measurement selection state. No test is in progress, there are four
 * failed-condition indicators, and there are three one-item lists of selectable recordings and
 * measurements. All values are set by initializers and are get-only. Because nothing can change,
 * PropertyChanged has no reason to fire and Dispose has nothing to release.
 */
using System.Collections.Generic;
using System.ComponentModel;
using GUI.ViewModels.DialogWindows;
using GUI.ViewModels.MockPreviewerViewModels.ProjectItems;
using GUI.ViewModels.MockPreviewerViewModels.ProjectSection;
using GUI.ViewModels.ProjectItems;

namespace GUI.ViewModels.MockPreviewerViewModels;

public class MockCalibratedMeasurementSelectionViewModel : ICalibratedMeasurementSelectionViewModel
{
    public event PropertyChangedEventHandler? PropertyChanged;
    public void Dispose()
    {
    }

    public bool TestInProgress { get; } = false;
    
    /// <summary>
    /// Each indicator property gets its own new instance. The hard-condition properties use the
    /// hard mock and the soft-condition properties use the soft mock, so calibration and sample
    /// indicators never share an object.
    /// </summary>
    public IFailedConditionsIndicatorViewModel FailedCalibrationHardConditionsIndicatorViewModel { get; } =
        new MockFailedHardConditionsIndicatorViewModel();
    
    public IFailedConditionsIndicatorViewModel FailedSampleHardConditionsIndicatorViewModel { get; } =
        new MockFailedHardConditionsIndicatorViewModel();
    
    public IFailedConditionsIndicatorViewModel FailedCalibrationSoftConditionsIndicatorViewModel { get; } =
        new MockFailedSoftConditionsIndicatorViewModel();
    
    public IFailedConditionsIndicatorViewModel FailedSampleSoftConditionsIndicatorViewModel { get; } =
        new MockFailedSoftConditionsIndicatorViewModel();

    /// <summary>
    /// Each list holds exactly one separate MockMultiSelectProjectItemViewModel. The List is
    /// exposed only as IEnumerable, so callers see a read-only sequence unless they cast.
    /// </summary>
    public IEnumerable<IMultiSelectProjectItemViewModel> AvailableCalibrationRecordings { get; } =
        new List<IMultiSelectProjectItemViewModel>
        {
            new MockMultiSelectProjectItemViewModel()
        };

    public IEnumerable<IMultiSelectProjectItemViewModel> AvailableSampleRecordings { get; } =
        new List<IMultiSelectProjectItemViewModel>
        {
            new MockMultiSelectProjectItemViewModel()
        };

    public IEnumerable<IMultiSelectProjectItemViewModel> AvailableCalibrationMeasurements { get; } =
        new List<IMultiSelectProjectItemViewModel>
        {
            new MockMultiSelectProjectItemViewModel()
        };
}

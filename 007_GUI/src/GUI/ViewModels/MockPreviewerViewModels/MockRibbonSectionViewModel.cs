/*
 * Mock ribbon that hands out preview button view models. Each working property creates a new
 * instance on every read, so two reads never return the same object and any state set on one is
 * lost. Several buttons reuse one mock type: the three measurement buttons share
 * MockCreateMeasurementButtonViewModel, and the calibrate and recording filter buttons share the
 * filter dialog mock.
 */
using System.ComponentModel;
using System.Reactive;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using DynamicData;
using GUI.ViewModels.ProjectItemActionButtons;
using GUI.ViewModels.RibbonSection;
using ReactiveUI;


namespace GUI.ViewModels.MockPreviewerViewModels;

public class MockRibbonSectionViewModel : IRibbonSectionViewModel
{
    public IButtonViewModel OpenProjectButton => new MockOpenProjectButtonViewModel();
    public IButtonViewModel ImportRecordingsButton => new MockImportRecordingsButtonViewModel();
    public IButtonViewModel CreateMeasurementButton => new MockCreateMeasurementButtonViewModel();
    public IButtonViewModel CreateMeasurementSubsetButton => new MockCreateMeasurementButtonViewModel();
    public IButtonViewModel UpdateMeasurementSubsetButton => new MockCreateMeasurementButtonViewModel();
    public IButtonViewModel CalibrateMeasurementButton => new MockOpenFilterDialogButtonViewModel();
    /// <summary>
    /// Both dropdowns are separate MockRibbonDropdownButton instances, but they share the one
    /// static item list and image.
    /// </summary>
    public RibbonDropdownButtonViewModel ScatterPlotDropDownButton => new MockRibbonDropdownButton();
    public RibbonDropdownButtonViewModel HistogramDropdownButton => new MockRibbonDropdownButton();
    public IButtonViewModel BlockadeSummaryButton => throw new NotImplementedException();
    public IButtonViewModel SummaryStatsButton => throw new NotImplementedException();
    public IButtonViewModel EditRecordingButton => throw new NotImplementedException();
    public IButtonViewModel SaveProjectButton => throw new NotImplementedException();
    public IButtonViewModel SetCalibratedMeasurementFilterButton => throw new NotImplementedException();
    public IButtonViewModel SetRecordingFilterButton => new MockOpenFilterDialogButtonViewModel();
    public IButtonViewModel ExportAllStatisticsButton => throw new NotImplementedException();
    public IButtonViewModel GenerateReportButton => throw new NotImplementedException();

    /// <summary>
    /// Handlers are dropped, so the ribbon never reports a change.
    /// </summary>
    public event PropertyChangedEventHandler? PropertyChanged { add { } remove { } }
}

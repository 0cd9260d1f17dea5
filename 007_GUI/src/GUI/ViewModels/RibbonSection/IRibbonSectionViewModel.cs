/*
 * Lists the ribbon's buttons by action: opening and saving the project, importing recordings,
 * creating and updating measurement subsets, calibrating, setting filters, editing recordings,
 * summaries, exporting statistics and generating a report.
 */
using System.ComponentModel;
using GUI.ViewModels.ProjectItemActionButtons;

namespace GUI.ViewModels.RibbonSection;

public interface IRibbonSectionViewModel : INotifyPropertyChanged
{
    public IButtonViewModel OpenProjectButton { get; }
    public IButtonViewModel ImportRecordingsButton { get; }
    public IButtonViewModel CreateMeasurementSubsetButton { get; }
    public IButtonViewModel UpdateMeasurementSubsetButton { get; }
    public IButtonViewModel CalibrateMeasurementButton {  get; }
    /// <summary>
    /// The scatter plot and histogram entries are concrete dropdown view models, not
    /// IButtonViewModel.
    /// </summary>
    public RibbonDropdownButtonViewModel ScatterPlotDropDownButton { get; }
    public RibbonDropdownButtonViewModel HistogramDropdownButton { get; }
    public IButtonViewModel BlockadeSummaryButton {  get; }
    public IButtonViewModel SummaryStatsButton { get; }
    public IButtonViewModel EditRecordingButton { get; }
    public IButtonViewModel SaveProjectButton { get; }
    public IButtonViewModel SetCalibratedMeasurementFilterButton { get; }
    public IButtonViewModel SetRecordingFilterButton { get; }
    public IButtonViewModel ExportAllStatisticsButton { get; }
    public IButtonViewModel GenerateReportButton { get; }
}

/*
 * Gathers the ribbon's command buttons into one view model. The constructor asks the ribbon button
 * factory for each plain button and the dropdown factory for the scatter plot and histogram menus.
 * It then exposes all of them as read-only properties for the view to bind. The set of buttons is
 * fixed at construction, which is why PropertyChanged accepts and ignores handlers.
 */
using System.ComponentModel;
using GUI.Services.ActionButtonFactories;
using GUI.ViewModels.ProjectItemActionButtons;

namespace GUI.ViewModels.RibbonSection;

public class RibbonSectionViewModel : IRibbonSectionViewModel
{
    /// <summary>
    /// Handlers are discarded because every property is get-only and assigned once in the
    /// constructor, so there is never a change to report.
    /// </summary>
    public event PropertyChangedEventHandler? PropertyChanged
    {
        add { }
        remove { }
    }
    
    public IButtonViewModel OpenProjectButton { get; }
    public IButtonViewModel ImportRecordingsButton { get; }
    public IButtonViewModel SaveProjectButton { get; }
    public IButtonViewModel SetRecordingFilterButton { get; }
    public IButtonViewModel SetCalibratedMeasurementFilterButton { get; }
    public IButtonViewModel CreateMeasurementSubsetButton { get; }
    public IButtonViewModel UpdateMeasurementSubsetButton { get; }
    public IButtonViewModel CalibrateMeasurementButton { get; }
    public IButtonViewModel EditRecordingButton { get; }
    public RibbonDropdownButtonViewModel ScatterPlotDropDownButton { get; }
    public RibbonDropdownButtonViewModel HistogramDropdownButton { get; }
    public IButtonViewModel BlockadeSummaryButton { get; }
    public IButtonViewModel SummaryStatsButton { get; }
    public IButtonViewModel ExportAllStatisticsButton { get; }
    public IButtonViewModel GenerateReportButton { get; }
    
    public RibbonSectionViewModel(IRibbonButtonFactory ribbonButtonFactory, IRibbonDropdownButtonViewModelFactory ribbonDropdownButtonFactory)
    {
        SaveProjectButton = ribbonButtonFactory.CreateSaveProjectButtonViewModel();
        OpenProjectButton = ribbonButtonFactory.CreateOpenProjectActionButtonViewModel();
        ImportRecordingsButton = ribbonButtonFactory.CreateImportRecordingsActionButtonViewModel();
        SetRecordingFilterButton = ribbonButtonFactory.CreateSetRecordingFilterButtonViewModel();
        SetCalibratedMeasurementFilterButton = ribbonButtonFactory.CreateSetCalibratedMeasurementFilterButtonViewModel();
        CreateMeasurementSubsetButton = ribbonButtonFactory.CreateCreateMeasurementSubsetButtonViewModel();
        UpdateMeasurementSubsetButton = ribbonButtonFactory.CreateUpdateMeasurementSubsetButtonViewModel();
        CalibrateMeasurementButton = ribbonButtonFactory.CreateCalibrateMeasurementButtonViewModel();
        EditRecordingButton = ribbonButtonFactory.CreateEditRecordingActionButtonViewModel();
        
        // Only the two plot menus come from the dropdown factory, and they are typed as the
        // concrete RibbonDropdownButtonViewModel. All other buttons come from the ribbon factory
        // as IButtonViewModel.
        ScatterPlotDropDownButton = ribbonDropdownButtonFactory.CreateScatterPlotDropdownButtonViewModel();
        HistogramDropdownButton = ribbonDropdownButtonFactory.CreateHistogramDropdownButtonViewModel();

        BlockadeSummaryButton = ribbonButtonFactory.CreateDisplayBlockadeSummaryDataButtonViewModel();
        SummaryStatsButton = ribbonButtonFactory.CreateDisplaySummaryStatsButtonViewModel();
        ExportAllStatisticsButton = ribbonButtonFactory.CreateExportAllStatisticsButtonViewModel();
        GenerateReportButton = ribbonButtonFactory.CreateGenerateReportButtonViewModel(); 
    }
}

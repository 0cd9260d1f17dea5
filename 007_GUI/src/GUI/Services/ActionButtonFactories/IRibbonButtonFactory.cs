using GUI.ViewModels;

namespace GUI.Services.ActionButtonFactories;

/// <summary>
/// Service for generating configured ribbon buttons
/// </summary>
public interface IRibbonButtonFactory
{
    /// <summary>
    /// Creates the <see cref="GUI.ViewModels.IButtonViewModel"/> for the "Calibrate Measurement" button
    /// </summary>
    /// <returns>The button viewmodel</returns>
    IButtonViewModel CreateCalibrateMeasurementButtonViewModel();

    /// <summary>
    /// Creates the <see cref="GUI.ViewModels.IButtonViewModel"/> for the "Create Measurement Subset" button
    /// </summary>
    /// <returns>The button viewmodel</returns>
    IButtonViewModel CreateCreateMeasurementSubsetButtonViewModel();

    /// <summary>
    /// Creates the <see cref="GUI.ViewModels.IButtonViewModel"/> for the "Delete Project Item" button
    /// </summary>
    /// <returns>The button viewmodel</returns>
    IButtonViewModel CreateDeleteProjectItemButtonViewModel();

    /// <summary>
    /// Creates the <see cref="GUI.ViewModels.IButtonViewModel"/> for the "Display Blockade Summary Data" button
    /// </summary>
    /// <returns>The button viewmodel</returns>
    IButtonViewModel CreateDisplayBlockadeSummaryDataButtonViewModel();

    /// <summary>
    /// Creates the <see cref="GUI.ViewModels.IButtonViewModel"/> for the "Display Summary Stats" button
    /// </summary>
    /// <returns>The button viewmodel</returns>
    IButtonViewModel CreateDisplaySummaryStatsButtonViewModel();

    /// <summary>
    /// Creates the <see cref="GUI.ViewModels.IButtonViewModel"/> for the "Edit Reading" button
    /// </summary>
    /// <returns>The button viewmodel</returns>
    IButtonViewModel CreateEditRecordingActionButtonViewModel();

    /// <summary>
    /// Creates the <see cref="GUI.ViewModels.IButtonViewModel"/> for the "Import Recordings" button
    /// </summary>
    /// <returns>The button viewmodel</returns>
    IButtonViewModel CreateImportRecordingsActionButtonViewModel();

    /// <summary>
    /// Creates the <see cref="GUI.ViewModels.IButtonViewModel"/> for the "Open Project Action" button
    /// </summary>
    /// <returns>The button viewmodel</returns>
    IButtonViewModel CreateOpenProjectActionButtonViewModel();

    /// <summary>
    /// Creates the <see cref="GUI.ViewModels.IButtonViewModel"/> for the "SaveProject" button
    /// </summary>
    /// <returns>The button viewmodel</returns>
    IButtonViewModel CreateSaveProjectButtonViewModel();

    /// <summary>
    /// Creates the <see cref="GUI.ViewModels.IButtonViewModel"/> for the "SetRecordingFilter" button
    /// </summary>
    /// <returns>The button viewmodel</returns>
    IButtonViewModel CreateSetRecordingFilterButtonViewModel();

    /// <summary>
    /// Creates the <see cref="GUI.ViewModels.IButtonViewModel"/> for the "SetCalibratedMeasurementFilter" button
    /// </summary>
    /// <returns>The button viewmodel</returns>
    IButtonViewModel CreateSetCalibratedMeasurementFilterButtonViewModel();

    /// <summary>
    /// Creates the <see cref="GUI.ViewModels.IButtonViewModel"/> for the "Update Measurement Subset" button
    /// </summary>
    /// <returns>The button viewmodel</returns>
    IButtonViewModel CreateUpdateMeasurementSubsetButtonViewModel();

    /// <summary>
    /// Creates the <see cref="GUI.ViewModels.IButtonViewModel"/> for the "ExportAllStatistics" button
    /// </summary>
    /// <returns>The button viewmodel</returns>
    IButtonViewModel CreateExportAllStatisticsButtonViewModel();

    /// <summary>
    /// Creates the <see cref="GUI.ViewModels.IButtonViewModel"/> for the "Generate Report" button
    /// </summary>
    /// <returns>The button viewmodel</returns>
    IButtonViewModel CreateGenerateReportButtonViewModel();
}

using GUI.ViewModels.ProjectItems;
using GUI.ViewModels.ProjectSection;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Measurements.Calibration.Validation;
using WellaRia.Entities.Recordings;

namespace GUI.Services.ProjectItemVmFactories;

/// <summary>
/// Factory for creating <see cref="MultiSelectProjectItemViewModel"/>
/// </summary>
public interface IMultiSelectProjectItemViewModelFactory
{
    /// <summary>
    /// Creates a <see cref="MultiSelectProjectItemViewModel"/> from the given <see cref="Recording"/>
    /// </summary>
    /// <param name="recording">The recording the ViewModel represents</param>
    /// <param name="selectionConfiguration">
    /// The configuration to determine whether the recording is within the filter, or excluded
    /// <para>Also to determine which calibration measurements to use when performing data quality checks</para>
    /// </param>
    /// <param name="calibrationResultsGetter">Gets the calibration results to calculate if a recording is valid or not</param>
    /// <param name="isEnabled">Whether this item is selectable within the multi-select box</param>
    /// <returns>The corresponding viewmodel</returns>
    IMultiSelectProjectItemViewModel CreateMultiSelectProjectItemViewModelFromRecording(Recording recording,
        ISelectionConfiguration selectionConfiguration,
        ICalibrationConfigurationValidityResultsGetter calibrationResultsGetter,
        bool isEnabled = true);

    /// <summary>
    /// Creates a <see cref="MultiSelectProjectItemViewModel"/> for each of the given <see cref="Recording"/>
    /// </summary>
    /// <param name="recordings">The recordings to create multi select project items for</param>
    /// <param name="selectionConfiguration">
    /// The selection configuration determines whether the recording is within the filter, or excluded
    /// for new multi select project item view models
    /// <para>Also to determine which calibration measurements to use when performing data quality checks</para>
    /// </param>
    /// <param name="calibrationResultsGetter">Gets the calibration results to calculate if a recording is valid or not</param>
    /// <param name="isEnabled">Whether this item is selectable within the multi-select box</param>
    /// <returns>The list of view models, one per recording provided</returns>
    IReadOnlyList<IMultiSelectProjectItemViewModel> CreateMultiSelectProjectItemViewModelsFromRecordings(
        IReadOnlyCollection<Recording> recordings,
        ISelectionConfiguration selectionConfiguration,
        ICalibrationConfigurationValidityResultsGetter calibrationResultsGetter,
        bool isEnabled = true);

    /// <summary>
    /// Creates a <see cref="MultiSelectProjectItemViewModel"/> from a given <see cref="Measurement"/>
    /// </summary>
    /// <param name="measurement">The measurement the ViewModel represents</param>
    /// <param name="selectionConfiguration">
    /// The configuration to determine whether the calibrated measurements are within the filter, or excluded
    /// <para>Also to determine which calibration measurements to use when determining per calibrated measurement ViewModel if it is calibrated or not</para>
    /// </param>
    /// <param name="calibrationResultsGetter">Gets the calibration results to calculate if a recording is valid or not</param>
    /// <returns>The corresponding viewmodel</returns>
    IMultiSelectProjectItemViewModel CreateMultiSelectProjectItemViewModelFromMeasurement(Measurement measurement,
        ISelectionConfiguration selectionConfiguration,
        ICalibrationConfigurationValidityResultsGetter calibrationResultsGetter);
}

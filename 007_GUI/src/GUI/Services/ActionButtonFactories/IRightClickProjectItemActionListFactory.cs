using GUI.ViewModels.ProjectItems;
using GUI.ViewModels.ProjectSection;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;

namespace GUI.Services.ActionButtonFactories;

/// <summary>
/// Factory for creating lists of <see cref="ProjectItemContextMenuItemViewModel"/>
/// </summary>
public interface IRightClickProjectItemActionListFactory
{
    /// <summary>
    /// Creates a list of <see cref="ProjectItemContextMenuItemViewModel"/> for the given calibratedMeasurement
    /// </summary>
    /// <param name="calibratedMeasurement">The calibrated measurement viewmodel to make the list for</param>
    /// <returns>List of context menu items</returns>
    IList<ProjectItemContextMenuItemViewModel> Create(CalibratedMeasurement calibratedMeasurement);
    
    /// <summary>
    /// Creates a list of <see cref="ProjectItemContextMenuItemViewModel"/> for the given measurement
    /// </summary>
    /// <param name="measurement">The measurement viewmodel to make the list for</param>
    /// <returns>List of context menu items</returns>
    IList<ProjectItemContextMenuItemViewModel> Create(Measurement measurement);
    
    /// <summary>
    /// Creates a list of <see cref="ProjectItemContextMenuItemViewModel"/> for the given measurementSubset
    /// </summary>
    /// <param name="measurementSubset">The measurementSubset viewmodel to make the list for</param>
    /// <returns>List of context menu items</returns>
    IList<ProjectItemContextMenuItemViewModel> Create(MeasurementSubset measurementSubset);
    
    /// <summary>
    /// Creates a list of <see cref="ProjectItemContextMenuItemViewModel"/> for the given reading
    /// </summary>
    /// <param name="recording">The reading viewmodel to make the list for</param>
    /// <param name="parentMeasurement">The measurement parent of the recording viewmodel</param>
    /// <returns>List of context menu items</returns>
    IList<ProjectItemContextMenuItemViewModel> Create(Recording recording, Measurement parentMeasurement);
}

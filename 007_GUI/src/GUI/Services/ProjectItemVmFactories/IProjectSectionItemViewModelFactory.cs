using GUI.ViewModels.ProjectItems;
using GUI.ViewModels.ProjectSection;

namespace GUI.Services.ProjectItemVmFactories;

/// <summary>
/// Service for creating <see cref="ProjectSectionViewModel"/> and <see cref="ProjectSectionItemViewModel"/>
/// </summary>
public interface IProjectSectionItemViewModelFactory
{
    /// <summary>
    /// Creates <see cref="ProjectSectionItemViewModel"/> for Sample <see cref="WellaRia.Entities.Recordings.Recording">Recordings</see>
    /// </summary>
    IEnumerable<IProjectSectionItemViewModel> CreateProjectSectionSampleRecordingViewModels();

    /// <summary>
    /// Creates <see cref="ProjectSectionItemViewModel"/> for Calibration <see cref="WellaRia.Entities.Recordings.Recording">Recordings</see>
    /// </summary>
    IEnumerable<IProjectSectionItemViewModel> CreateProjectSectionCalibrationRecordingViewModels();

    /// <summary>
    /// Creates <see cref="ProjectSectionItemViewModel"/> for Calibration <see cref="WellaRia.Entities.Measurements.Measurement">Measurements</see>
    /// </summary>
    IEnumerable<IProjectSectionItemViewModel> CreateProjectSectionCalibrationMeasurementsViewModels();

    /// <summary>
    /// Creates <see cref="ProjectSectionItemViewModel"/> for <see cref="WellaRia.Entities.Measurements.CalibratedMeasurement">Calibrated Measurements</see>
    /// </summary>
    IEnumerable<IProjectSectionItemViewModel> CreateProjectSectionCalibratedMeasurementsViewModels();
}

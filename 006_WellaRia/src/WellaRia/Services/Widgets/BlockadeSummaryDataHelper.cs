/*
 * Answers the blockade summary view's three queries for a project item: how many pages it has, the
 * rows of one page, and the header metadata. Each method opens its own unit of work, resolves the
 * handle to an entity within it, and switches on the entity's runtime type. It reads blockades for
 * a Recording and particles for calibrated measurements and measurement subsets. Types not listed
 * in a switch throw: InvalidOperationException for the paging methods and ArgumentException for
 * the metadata.
 */
using WellaRia.Other.Widgets;
using WellaRia.Services.Projects;
using WellaRia.Services.ProjectItem;
using WellaRia.Entities.Measurements;
using WellaRia.DomainEvents.Recordings;
using WellaRia.Entities.Recordings;
using WellaRia.ValueObjects;

namespace WellaRia.Services.Widgets;

/// <summary>
/// Holds no state beyond the two injected services, so calls do not depend on one another.
/// </summary>
public class BlockadeSummaryDataHelper : IBlockadeSummaryDataHelper
{
    private readonly IProjectContext _projectContext;
    private readonly IProjectItemHandleService _projectItemHandleService;

    public BlockadeSummaryDataHelper(
        IProjectContext projectContext,
        IProjectItemHandleService projectItemHandleService)
    {
        _projectContext = projectContext;
        _projectItemHandleService = projectItemHandleService;
    }

    /// <summary>
    /// Ceiling division of the item count by PageSize. With PageSize 50, 101 items give (100 / 50)
    /// + 1 = 3 pages, and 100 items give 2. A count of 0 gives (-1 / 50) + 1 = 1, because integer
    /// division truncates toward zero, so an empty item still reports one page. A PageSize of 0
    /// throws DivideByZeroException.
    /// </summary>
    public int GetTotalPageCount(ProjectItemHandle projectItemHandle, BlockadeSummaryConfiguration particleSummaryConfiguration)
    {
        // The using declaration disposes the unit of work when the method returns.
        using var uow = _projectContext.CreateUnitOfWork();
        var projectItem = _projectItemHandleService.ResolveHandle(projectItemHandle, uow);

        // All three arms use the same rounding; only the count query differs, particles for
        // measurements and blockades for recordings.
        return projectItem switch
        {
            CalibratedMeasurement calibratedMeasurement =>
                (uow.ParticleRepository.GetParticleCountFromCalibratedMeasurement(calibratedMeasurement) - 1)
                    / particleSummaryConfiguration.PageSize + 1,

            MeasurementSubset measurementSubset =>
                (uow.ParticleRepository.GetParticleCountFromMeasurementSubset(measurementSubset) - 1)
                    / particleSummaryConfiguration.PageSize + 1,

            Recording recording =>
                (uow.BlockadeRepository.GetBlockadeCountFromRecording(recording) - 1)
                    / particleSummaryConfiguration.PageSize + 1,

            _ => throw new InvalidOperationException("Unsupported project item type for blockade summary"),
        };
    }

    /// <summary>
    /// Picks the repository query by item type; the configuration is passed through unchanged to
    /// select the page.
    /// </summary>
    public IEnumerable<BlockadeSummary> GetBlockadeSummaryPage(ProjectItemHandle projectItemHandle, BlockadeSummaryConfiguration blockadeSummaryConfiguration)
    {
        using var uow = _projectContext.CreateUnitOfWork();
        var projectItem = _projectItemHandleService.ResolveHandle(projectItemHandle, uow);

        return projectItem switch
        {
            Recording recording =>
                uow.BlockadeRepository.GetBlockadeSummariesFromRecording(recording, blockadeSummaryConfiguration),

            CalibratedMeasurement calibratedMeasurement =>
                uow.ParticleRepository.GetBlockadeSummaryFromCalibratedMeasurement(calibratedMeasurement, blockadeSummaryConfiguration),

            MeasurementSubset measurementSubset =>
                uow.ParticleRepository.GetBlockadeSummaryFromMeasurementSubset(measurementSubset, blockadeSummaryConfiguration),

            _ => throw new InvalidOperationException("Unsupported project item type for blockade summary"),
        };
    }


    /// <summary>
    /// Builds header fields for each item type; fields that don't apply are NaN for numbers and
    /// "N/A" for text.
    /// </summary>
    public BlockadeSummaryMetaData GetBlockadeSummaryMetaData(ProjectItemHandle projectItemHandle, BlockadeSummaryConfiguration blockadeSummaryConfiguration)
    {
        using var uow = _projectContext.CreateUnitOfWork();
        var projectItem = _projectItemHandleService.ResolveHandle(projectItemHandle, uow);

        // Items other than a Recording take the electrolyte name from the first recording of the
        // underlying sample measurement, reached through a repository chain: subset to calibrated
        // measurement to sample measurement to recordings. First throws InvalidOperationException
        // if that measurement has no recordings. A subset queries the calibrated-measurement
        // repository twice, once for the electrolyte and once for its calibration type.
        return projectItem switch
        {
            Recording recording => new BlockadeSummaryMetaData(
                projectItemName: recording.SampleName,
                electrolyteName: recording.ElectrolyteName,
                voltage_mV: recording.RecordingBias,
                stretch_mm: recording.RecordingStretch,
                pressure_Pa: recording.RecordingPressure,
                recordingType: recording.RecordingType.ToString(),
                calibrationType: "N/A", // Recordings are not calibrated
                projectItemType: "Recording"),


            Measurement measurement => new BlockadeSummaryMetaData(
                projectItemName: measurement.MeasurementName,
                electrolyteName: uow.RecordingRepository.GetAllFromMeasurement(measurement).First().ElectrolyteName, // First recording should be representative
                voltage_mV: double.NaN, // Not applicable for measurements
                stretch_mm: double.NaN, // Not applicable for measurements
                pressure_Pa: double.NaN, // Not applicable for measurements
                recordingType: measurement.RecordingType.ToString(),
                calibrationType: measurement.CalibrationType.ToString(),
                projectItemType: "Uncalibrated Measurement"),

            CalibratedMeasurement calibratedMeasurement => new BlockadeSummaryMetaData(
                projectItemName: calibratedMeasurement.Name,
                electrolyteName: uow.RecordingRepository.GetAllFromMeasurement(
                    uow.MeasurementRepository.GetSampleMeasurementFromCalibratedMeasurement(
                        calibratedMeasurement)).First().ElectrolyteName, // same as for uncalibrated measurement. calibrated measurements may not
                                                                         // have an electrolyte assigned if the calibration was done with an
                                                                         // electrolyte other than what is defined in the original recording.
                voltage_mV: double.NaN, // Not applicable for calibrated measurements
                stretch_mm: double.NaN, // Not applicable for calibrated measurements
                pressure_Pa: double.NaN, // Not applicable for calibrated measurements
                recordingType: "N/A", // Not shown for calibrated measurements
                calibrationType: calibratedMeasurement.CalibrationType.ToString(),
                projectItemType: "Calibrated Measurement"),

            MeasurementSubset measurementSubset => new BlockadeSummaryMetaData(
                projectItemName: measurementSubset.MeasurementSubsetName,
                electrolyteName: uow.RecordingRepository.GetAllFromMeasurement(
                    uow.MeasurementRepository.GetSampleMeasurementFromCalibratedMeasurement(
                        uow.CalibratedMeasurementRepository.GetFromMeasurementSubset(
                            measurementSubset))).First().ElectrolyteName, // same as for uncalibrated measurement. measurement subsets may not
                                                                          // have an electrolyte assigned if the calibration was done with an
                                                                          // electrolyte other than what is defined in the original recording.
                voltage_mV: double.NaN, // Not applicable for measurement subsets
                stretch_mm: double.NaN, // Not applicable for measurement subsets
                pressure_Pa: double.NaN, // Not applicable for measurement subsets
                recordingType: "N/A", // Not shown for measurement subsets
                calibrationType: uow.CalibratedMeasurementRepository.GetFromMeasurementSubset(measurementSubset).CalibrationType.ToString(),
                projectItemType: "Measurement Subset"),

            _ => throw new ArgumentException("Unsupported project item type for blockade summary"),
        };
    }
}

using WellaRia.Other.Widgets;
using WellaRia.Services.Projects;
using WellaRia.Services.ProjectItem;
using WellaRia.Entities.Measurements;
using WellaRia.DomainEvents.Recordings;
using WellaRia.Entities.Recordings;
using WellaRia.ValueObjects;

namespace WellaRia.Services.Widgets;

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

    public int GetTotalPageCount(ProjectItemHandle projectItemHandle, BlockadeSummaryConfiguration particleSummaryConfiguration)
    {
        using var uow = _projectContext.CreateUnitOfWork();
        var projectItem = _projectItemHandleService.ResolveHandle(projectItemHandle, uow);

        return projectItem switch
        {
            CalibratedMeasurement calibratedMeasurement =>
                uow.ParticleRepository.GetParticleCountFromCalibratedMeasurement(calibratedMeasurement)
                    / particleSummaryConfiguration.PageSize + 1,

            MeasurementSubset measurementSubset =>
                uow.ParticleRepository.GetParticleCountFromMeasurementSubset(measurementSubset)
                    / particleSummaryConfiguration.PageSize + 1,

            Recording recording =>
                uow.BlockadeRepository.GetBlockadeCountFromRecording(recording)
                    / particleSummaryConfiguration.PageSize + 1,

            _ => throw new InvalidOperationException("Unsupported project item type for blockade summary"),
        };
    }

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


    public BlockadeSummaryMetaData GetBlockadeSummaryMetaData(ProjectItemHandle projectItemHandle, BlockadeSummaryConfiguration blockadeSummaryConfiguration)
    {
        using var uow = _projectContext.CreateUnitOfWork();
        var projectItem = _projectItemHandleService.ResolveHandle(projectItemHandle, uow);

        return projectItem switch
        {
            Recording recording => new BlockadeSummaryMetaData(
                PrimaryItemName: recording.SampleName,
                ElectrolyteName: recording.ElectrolyteName,
                RecordingBias: recording.RecordingBias,
                RecordingStretch: recording.RecordingStretch,
                RecordingPressure: recording.RecordingPressure,
                RecordingType: recording.RecordingType.ToString(),
                CalibrationType: "N/A", // Recordings are not calibrated
                ItemType: "Recording"),


            Measurement measurement => new BlockadeSummaryMetaData(
                PrimaryItemName: measurement.MeasurementName,
                ElectrolyteName: uow.RecordingRepository.GetAllFromMeasurement(measurement).First().ElectrolyteName, // First recording should be representative
                RecordingBias: double.NaN, // Not applicable for measurements
                RecordingStretch: double.NaN, // Not applicable for measurements
                RecordingPressure: double.NaN, // Not applicable for measurements
                RecordingType: measurement.RecordingType.ToString(),
                CalibrationType: measurement.CalibrationType.ToString(),
                ItemType: "Uncalibrated Measurement"),

            CalibratedMeasurement calibratedMeasurement => new BlockadeSummaryMetaData(
                PrimaryItemName: calibratedMeasurement.Name,
                ElectrolyteName: uow.RecordingRepository.GetAllFromMeasurement(
                    uow.MeasurementRepository.GetSampleMeasurementFromCalibratedMeasurement(
                        calibratedMeasurement)).First().ElectrolyteName, // same as for uncalibrated measurement. calibrated measurements may not
                                                                         // have an electrolyte assigned if the calibration was done with an
                                                                         // electrolyte other than what is defined in the original recording.
                RecordingBias: double.NaN, // Not applicable for calibrated measurements
                RecordingStretch: double.NaN, // Not applicable for calibrated measurements
                RecordingPressure: double.NaN, // Not applicable for calibrated measurements
                RecordingType: "N/A", // Not shown for calibrated measurements
                CalibrationType: calibratedMeasurement.CalibrationType.ToString(),
                ItemType: "Calibrated Measurement"),

            MeasurementSubset measurementSubset => new BlockadeSummaryMetaData(
                PrimaryItemName: measurementSubset.MeasurementSubsetName,
                ElectrolyteName: uow.RecordingRepository.GetAllFromMeasurement(
                    uow.MeasurementRepository.GetSampleMeasurementFromCalibratedMeasurement(
                        uow.CalibratedMeasurementRepository.GetFromMeasurementSubset(
                            measurementSubset))).First().ElectrolyteName, // same as for uncalibrated measurement. measurement subsets may not
                                                                          // have an electrolyte assigned if the calibration was done with an
                                                                          // electrolyte other than what is defined in the original recording.
                RecordingBias: double.NaN, // Not applicable for measurement subsets
                RecordingStretch: double.NaN, // Not applicable for measurement subsets
                RecordingPressure: double.NaN, // Not applicable for measurement subsets
                RecordingType: "N/A", // Not shown for measurement subsets
                CalibrationType: uow.CalibratedMeasurementRepository.GetFromMeasurementSubset(measurementSubset).CalibrationType.ToString(),
                ItemType: "Measurement Subset"),

            _ => throw new ArgumentException("Unsupported project item type for blockade summary"),
        };
    }
}

/*
 * Builds multi-select view models that show summary rows for recordings and measurements. For
 * recordings, the "used in" names for the whole batch are loaded in one short unit of work, and
 * each recording is then mapped to a view model. Each view model carries summary rows plus hard
 * and soft failed-condition indicators. For a measurement, its recordings are loaded and turned
 * into disabled child view models inside one unit of work, then wrapped in an enabled parent view
 * model. Both paths build each item through the same indicator factory and handle service.
 */
using Domain.Services.DomainEvents;
using GUI.ViewModels.ProjectItems;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Measurements.Calibration.Validation;
using WellaRia.Entities.Recordings;
using WellaRia.Services.ProjectItem;
using WellaRia.Services.Projects;
using IdsInfrastructure.Services.ProjectItems;

namespace GUI.Services.ProjectItemVmFactories;

public class MultiSelectProjectItemViewModelFactory : IMultiSelectProjectItemViewModelFactory
{
    private readonly IFailedConditionsIndicatorViewModelFactory _failedConditionsIndicatorViewModelFactory;
    private readonly IDomainEventPublisher _domainEventPublisher;
    private readonly IProjectItemHandleService _projectItemHandleService;
    private readonly ISelectedProjectItemService _selectedProjectItemService;
    private readonly IProjectContext _projectContext;

    public MultiSelectProjectItemViewModelFactory(
        IFailedConditionsIndicatorViewModelFactory failedConditionsIndicatorViewModelFactory,
        IDomainEventPublisher domainEventPublisher,
        IProjectItemHandleService projectItemHandleService,
        ISelectedProjectItemService selectedProjectItemService,
        IProjectContext projectContext)
    {
        _failedConditionsIndicatorViewModelFactory = failedConditionsIndicatorViewModelFactory;
        _domainEventPublisher = domainEventPublisher;
        _projectItemHandleService = projectItemHandleService;
        _selectedProjectItemService = selectedProjectItemService;
        _projectContext = projectContext;
    }

    public IMultiSelectProjectItemViewModel CreateMultiSelectProjectItemViewModelFromRecording(
        Recording recording,
        ISelectionConfiguration selectionConfiguration,
        ICalibrationConfigurationValidityResultsGetter calibrationResultsGetter,
        bool isEnabled = true)
    {
        // Wraps the recording in a one-element list; the batch mapping returns one view model per
        // input, so Single always finds exactly one.
        return CreateMultiSelectProjectItemViewModelsFromRecordings([recording], selectionConfiguration, calibrationResultsGetter, isEnabled).Single();
    }

    public IReadOnlyList<IMultiSelectProjectItemViewModel> CreateMultiSelectProjectItemViewModelsFromRecordings(
        IReadOnlyCollection<Recording> recordings,
        ISelectionConfiguration selectionConfiguration,
        ICalibrationConfigurationValidityResultsGetter calibrationResultsGetter,
        bool isEnabled = true)
    {
        // An empty input returns before any unit of work is opened.
        if (recordings.Count == 0)
        {
            return Array.Empty<IMultiSelectProjectItemViewModel>();
        }

        IReadOnlyDictionary<long, IReadOnlyList<String>> usedInNamesByRecordingId;
        // The unit of work is disposed before the view models are built, so only the returned
        // dictionary outlives it.
        using (var unitOfWork = _projectContext.CreateUnitOfWork())
        {
            // Batched query for all recordings at once.
            usedInNamesByRecordingId = unitOfWork.MeasurementRepository.GetUsedInNames(recordings);
        }

        return _createViewModelsFromRecordings(
            recordings,
            usedInNamesByRecordingId,
            selectionConfiguration,
            calibrationResultsGetter,
            isEnabled);
    }

    /// <summary>
    /// Preserves input order; a recording whose Id is missing from the dictionary gets an empty
    /// list, which later suppresses its "Used in" row.
    /// </summary>
    private List<IMultiSelectProjectItemViewModel> _createViewModelsFromRecordings(
        IEnumerable<Recording> recordings,
        IReadOnlyDictionary<long, IReadOnlyList<String>> usedInNames,
        ISelectionConfiguration selectionConfiguration,
        ICalibrationConfigurationValidityResultsGetter calibrationResultsGetter,
        bool isEnabled)
    {
        return recordings
            .Select(r => _createViewModelFromRecording(
                r,
                usedInNames.TryGetValue(r.Id, out var names) ? names : Array.Empty<String>(),
                selectionConfiguration,
                calibrationResultsGetter,
                isEnabled))
            .ToList();
    }

    private IMultiSelectProjectItemViewModel _createViewModelFromRecording(
        Recording recording,
        IReadOnlyList<String> usedInNames,
        ISelectionConfiguration selectionConfiguration,
        ICalibrationConfigurationValidityResultsGetter calibrationResultsGetter,
        bool isEnabled)
    {
        var displayName = recording.GetDisplayName();
        var projectItemHandle = _projectItemHandleService.CreateHandle(recording);

        // A null sample name shows as an empty string and a null timestamp as "NA".
        var data = new List<ProjectItemSummaryItem>
        {
            new("Sample ID", recording.SampleName ?? ""),
            new("Recording Timestamp", recording.RecordingTimestamp == null ? "NA" : $"{recording.RecordingTimestamp}")
        };

        // Calibration recordings get the particle diameter and raw concentration rows in addition.
        if (recording.RecordingType == global::RecordingType.Calibration)
        {
            data.Add(new("Diameter (nm)", $"{recording.CalibrationParticleDiameter_nm}"));
            data.Add(new("Concentration", $"{recording.CalibrationRawConcentration_pPerMl}"));
        }

        // The same NanoporeId value is labelled "Chip ID" for the "NPS" device type and "Nanopore
        // ID" for every other type, including null.
        if (recording.DeviceType == "NPS")
        {
            data.Add(new("Chip ID", recording.NanoporeId));
        }
        else
        {
            data.Add(new("Nanopore ID", recording.NanoporeId));
        }

        // Converts Hz to ksps, e.g. 250000 Hz shows as "250".
        data.Add(new("Sample Rate (ksps)", $"{recording.SampleFrequency_Hz / 1000}"));
        // "NPS" is replaced by its display label; other device types show as stored, and null
        // shows as empty.
        data.Add(new("Device Type", recording.DeviceType == "NPS" ? "Pulsoid" : recording.DeviceType ?? ""));

        var electrolyte = recording.ElectrolyteName;
        // Inserts a space after a leading "Custom", e.g. "CustomA" becomes "Custom A"; a null name
        // falls through to an empty string.
        if (electrolyte?.StartsWith("Custom") == true)
        {
            electrolyte = "Custom " + electrolyte["Custom".Length..];
        }
        data.Add(new("Electrolyte", electrolyte ?? ""));
        data.Add(new("Dilution", $"{recording.DilutionFactor}"));

        // The stretch row is skipped only for "NPS" and shown for every other device type,
        // including null.
        if (recording.DeviceType != "NPS")
        {
            data.Add(new("Stretch", $"{recording.RecordingStretch}"));
        }

        if (usedInNames.Count > 0)
        {
            // Names are joined with a comma and a line break, so each name appears on its own
            // line.
            data.Add(new("Used in", String.Join(",\n", usedInNames)));
        }

        // Both indicators are keyed by the same handle and calibration getter, so they reflect the
        // same item.
        var failedHardConditionsIndicatorViewModel = _failedConditionsIndicatorViewModelFactory.CreateFailedHardConditionProjectItemIndicatorViewModel(
            projectItemHandle,
            calibrationResultsGetter);

        var failedSoftConditionsIndicatorViewModel = _failedConditionsIndicatorViewModelFactory.CreateFailedSoftConditionProjectItemIndicatorViewModel(
            projectItemHandle,
            calibrationResultsGetter);

        return new MultiSelectProjectItemViewModel(
            displayName,
            failedHardConditionsIndicatorViewModel,
            failedSoftConditionsIndicatorViewModel,
            selectionConfiguration,
            _domainEventPublisher,
            _projectItemHandleService,
            _selectedProjectItemService,
            projectItemHandle,
            data,
            null,                    // No child collections for recordings
            null,                    // No merge warnings
            isEnabled);
    }

    public IMultiSelectProjectItemViewModel CreateMultiSelectProjectItemViewModelFromMeasurement(
        Measurement measurement,
        ISelectionConfiguration selectionConfiguration,
        ICalibrationConfigurationValidityResultsGetter calibrationResultsGetter)
    {
        // Held until the method returns, covering both repository calls that feed the child view
        // models.
        using var unitOfWork = _projectContext.CreateUnitOfWork();
        var recordings = unitOfWork.RecordingRepository.GetAllFromMeasurement(measurement).ToList();
        // Child recordings are created disabled, while the measurement row itself is created
        // enabled.
        var recordingViewModels = _createViewModelsFromRecordings(
            recordings,
            unitOfWork.MeasurementRepository.GetUsedInNames(recordings),
            selectionConfiguration,
            calibrationResultsGetter,
            false);

        var displayName = measurement.MeasurementName;

        var projectItemHandle = _projectItemHandleService.CreateHandle(measurement);

        // A measurement shows only its recording type as summary data.
        var data = new List<ProjectItemSummaryItem>
        {
            new("Recording Type", $"{measurement.RecordingType}")
        };

        var failedHardConditionsIndicatorViewModel = _failedConditionsIndicatorViewModelFactory.CreateFailedHardConditionProjectItemIndicatorViewModel(
            projectItemHandle,
            calibrationResultsGetter);

        var failedSoftConditionsIndicatorViewModel = _failedConditionsIndicatorViewModelFactory.CreateFailedSoftConditionProjectItemIndicatorViewModel(
            projectItemHandle,
            calibrationResultsGetter);

        return new MultiSelectProjectItemViewModel(
            displayName,
            failedHardConditionsIndicatorViewModel,
            failedSoftConditionsIndicatorViewModel,
            selectionConfiguration,
            _domainEventPublisher,
            _projectItemHandleService,
            _selectedProjectItemService,
            projectItemHandle,
            data,
            recordingViewModels,
            null,  // No merge warnings for imported measurement groups
            true);
    }
}

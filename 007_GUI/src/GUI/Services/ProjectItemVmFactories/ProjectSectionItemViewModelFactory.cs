/*
 * Builds the view models that the project sections show: orphan sample and calibration recordings,
 * calibration measurements with their recordings, and calibrated measurements with their two
 * measurements and their subsets. Each public method opens a unit of work, asks a repository for
 * the root entities, maps each one through a private builder and materializes the list before the
 * unit of work is disposed. Every builder creates a handle, label/value summary rows, a
 * display-in-widget button view model and a context menu, loads an icon, and passes these with the
 * shared selection services into a ProjectSectionItemViewModel. The builders call one another to
 * produce child items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Application.Services.Actions.ProjectItemActions;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Domain.Services.DomainEvents;
using GUI.Services.ActionButtonFactories;
using GUI.ViewModels.ProjectItems;
using WellaRia.DomainEvents.Recordings;
using WellaRia.Entities;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Helpers;
using WellaRia.Helpers.Entitites;
using WellaRia.Helpers.Entitites.SelectionCriteria;
using WellaRia.Services.ProjectItem;
using WellaRia.Services.Projects;
using WellaRia.Services.Repositories;
using WellaRia.ValueObjects;
using IdsInfrastructure.Services.ProjectItems;

namespace GUI.Services.ProjectItemVmFactories;

public class ProjectSectionItemViewModelFactory : IProjectSectionItemViewModelFactory
{
    private IDisplayItemInWidgetButtonFactory _displayItemInWidgetButtonFactory;
    private IRightClickProjectItemActionListFactory _contextMenuActionsFactory;
    private IDomainEventPublisher _domainEventPublisher;
    private IProjectItemHandleService _projectItemHandleService;
    private ISelectedProjectItemService _selectedProjectItemService;
    private IProjectContext _projectContext;
    private ISelectedProjectItemsService _selectedProjectItemsService;
    private MultiDeleteProjectItemsAction _multiDeleteProjectItemsAction;
    /// <summary>
    /// Given only to recordings that sit directly in a recordings section; the recording builder
    /// decides this per item.
    /// </summary>
    private IReorderRecordingAction _reorderRecordingAction;

    public ProjectSectionItemViewModelFactory(
        IDisplayItemInWidgetButtonFactory displayItemInWidgetButtonFactory,
        IRightClickProjectItemActionListFactory contextMenuActionsFactory,
        IDomainEventPublisher domainEventPublisher,
        IProjectItemHandleService projectItemHandleService,
        ISelectedProjectItemService selectedProjectItemService,
        IProjectContext projectContext,
        ISelectedProjectItemsService selectedProjectItemsService,
        MultiDeleteProjectItemsAction multiDeleteProjectItemsAction,
        IReorderRecordingAction reorderRecordingAction)
    {
        _displayItemInWidgetButtonFactory = displayItemInWidgetButtonFactory;
        _contextMenuActionsFactory = contextMenuActionsFactory;
        _domainEventPublisher = domainEventPublisher;
        _projectItemHandleService = projectItemHandleService;
        _selectedProjectItemService = selectedProjectItemService;
        _projectContext = projectContext;
        _selectedProjectItemsService = selectedProjectItemsService;
        _multiDeleteProjectItemsAction = multiDeleteProjectItemsAction;
        _reorderRecordingAction = reorderRecordingAction;
    }
    
    /// <summary>
    /// Turns one recording into label/value rows whose set depends on recording type and device
    /// type. isInRecordingsSection is true when called from the two orphan-recording lists and
    /// false when the recording is a child of a measurement. Only the first case gets the reorder
    /// action.
    /// </summary>
    private IProjectSectionItemViewModel
        _createProjectSectionItemViewModelFromRecording(Recording recording, bool isInRecordingsSection)
    {
        ProjectItemHandle recordingHandle = _projectItemHandleService.CreateHandle(recording);
        // A null sample name shows as an empty value, and a missing timestamp shows as "NA".
        List<ProjectItemSummaryItem> contextSummaryItems = new List<ProjectItemSummaryItem>
        {
            new("Sample ID", recording.SampleName ?? ""),
            new("Recording Timestamp",
                $"{(recording.RecordingTimestamp.HasValue ? $"{recording.RecordingTimestamp}" : "NA")}")
        };

        // Calibration recordings also show particle diameter and raw concentration. Format "e3" is
        // exponential notation with three decimals, so 12345 becomes "1.235e+004".
        bool isCalibrationType = recording.RecordingType == RecordingType.Calibration;
        if (isCalibrationType)
        {
            contextSummaryItems.Add(new("Diameter (nm)", $"{recording.CalibrationParticleDiameter_nm}"));
            contextSummaryItems.Add(new("Concentration",
                recording.CalibrationRawConcentration_pPerMl.ToString("e3") ?? ""));
        }

        // Device type "NPS" changes the label of the ID row and the displayed device name, and it
        // drops the stretch row further down.
        if (recording.DeviceType == "NPS")
        {
            contextSummaryItems.Add(new("Chip ID", recording.NanoporeId));
        }
        else
        {
            contextSummaryItems.Add(new("Nanopore ID", recording.NanoporeId));
        }

        // Hertz divided by 1000 gives kilo-samples per second, e.g. 250000 shows as 250.
        contextSummaryItems.Add(new("Sample Rate (ksps)", $"{recording.SampleFrequency_Hz / 1000}"));
        contextSummaryItems.Add(new("Device Type",
            recording.DeviceType == "NPS" ? "Pulsoid" : recording.DeviceType ?? ""));

        string electrolyteName = recording.ElectrolyteName;
        // A name stored as "Custom" followed directly by text gets a space inserted, so
        // "CustomKCl" shows as "Custom KCl". A null name skips this step and becomes an empty
        // value below.
        if (electrolyteName != null && electrolyteName.StartsWith("Custom"))
        {
            electrolyteName = "Custom " + electrolyteName.Substring("Custom".Length);
        }

        contextSummaryItems.Add(new("Electrolyte", electrolyteName ?? ""));
        contextSummaryItems.Add(new("Dilution", $"{recording.DilutionFactor}"));
        if (recording.DeviceType != "NPS")
        {
            contextSummaryItems.Add(new("Stretch", $"{recording.RecordingStretch}"));
        }
        
        IDisplayItemInWidgetButtonViewModel displayItemInWidgetButtonViewModel =
            _displayItemInWidgetButtonFactory.CreateDisplayInWidgetButtonViewModel(recording);
        IList<ProjectItemContextMenuItemViewModel>
            contextMenuViewModels = _contextMenuActionsFactory.Create(recording, null);


        // A new Bitmap is decoded from the embedded asset for every item built, in this builder
        // and in the others.
        IImage icon = new Bitmap(AssetLoader.Open(new Uri("avares://GUI/Assets/RecordingIcon.png")));
        string displayName = recording.GetDisplayName();
        // Recordings are the only items created with multi-select and the multi-delete action.
        // reorderSection keys reordering by recording type.
        return
            new ProjectSectionItemViewModel(displayItemInWidgetButtonViewModel, displayName, icon,
                _domainEventPublisher,
                _projectItemHandleService, _selectedProjectItemService, recordingHandle, contextSummaryItems, contextMenuViewModels, _selectedProjectItemsService,
                null, null, supportsMultiSelect: true,
                multiDeleteProjectItemsAction: _multiDeleteProjectItemsAction,
                reorderRecordingAction: isInRecordingsSection ? _reorderRecordingAction : null,
                reorderSection: recording.RecordingType);
    }

    /// <summary>
    /// Summarizes a measurement and attaches its recordings as child items. The flag is set only by
    /// the calibration-measurements list; it adds rows naming the calibrated measurements and the
    /// recordings that belong to this measurement.
    /// </summary>
    private IProjectSectionItemViewModel _createProjectSectionItemViewModelFromMeasurement(
        Measurement measurement, IUnitOfWork uow, bool isInCalibrationMeasurementsList = false)
    {
        IEnumerable<Recording> owningRecordings = uow.RecordingRepository.GetAllFromMeasurement(measurement);
        // Select is deferred, so the child recording view models are built whenever the sequence
        // is enumerated, not here. owningRecordings is enumerated again below when the flag is
        // set.
        IEnumerable<IProjectSectionItemViewModel> subItemViewModels =
            owningRecordings.Select(r => _createProjectSectionItemViewModelFromRecording(r, false));


        ProjectItemHandle measurementHandle = _projectItemHandleService.CreateHandle(measurement);
        List<ProjectItemSummaryItem> contextSummaryItems = new()
        {
            new ProjectItemSummaryItem("Calibration Type",
                EnumHelper.GetDescription(measurement.CalibrationType) ?? ""),
            new("Electrolyte", $"{measurement.ElectrolyteName ?? "NA"}")
        };

        // Zeta rows appear only for size-and-zeta calibration measurements, and each row only when
        // its value is present.
        if (measurement is { CalibrationType: CalibrationType.SizeAndZeta, RecordingType: RecordingType.Calibration })
        {
            if (measurement.NanoporeZeta_mV != null)
            {
                contextSummaryItems.Add(new("Nanopore Zeta", $"{measurement.NanoporeZeta_mV.Value}"));
            }

            if (measurement.CalibrationParticleZetaMean_mV != null)
            {
                contextSummaryItems.Add(new("Particle Zeta", $"{measurement.CalibrationParticleZetaMean_mV.Value}"));
            }
        }

        if (isInCalibrationMeasurementsList)
        {
            IEnumerable<CalibratedMeasurement> owningCalibratedMeasurements =
                uow.CalibratedMeasurementRepository.GetAllFromMeasurement(measurement);
            // The helper is an iterator, and AddRange runs it at once, while the unit of work is
            // still open.
            contextSummaryItems.AddRange(CreateCalibrationMeasurementListContextSummaryItems(
                owningCalibratedMeasurements,
                owningRecordings));
        }


        IDisplayItemInWidgetButtonViewModel displayItemInWidgetButtonViewModel =
            _displayItemInWidgetButtonFactory.CreateDisplayInWidgetButtonViewModel(measurement);
        IList<ProjectItemContextMenuItemViewModel>
            contextMenuViewModels = _contextMenuActionsFactory.Create(measurement);


        IImage icon = new Bitmap(AssetLoader.Open(new Uri("avares://GUI/Assets/MeasurementIcon.png")));

        string displayName = measurement.MeasurementName;
        // The recordings are passed as this item's children, and the multi-select and reorder
        // options keep their defaults.
        return new ProjectSectionItemViewModel(displayItemInWidgetButtonViewModel, displayName, icon,
            _domainEventPublisher,
            _projectItemHandleService,
            _selectedProjectItemService, measurementHandle, contextSummaryItems, contextMenuViewModels,
            _selectedProjectItemsService, subItemViewModels);
    }

    private IProjectSectionItemViewModel
        _createProjectSectionItemViewModelFromMeasurementSubset(MeasurementSubset measurementSubset)
    {
        ProjectItemHandle measurementSubsetHandle = _projectItemHandleService.CreateHandle(measurementSubset);
        // Shows at most five clause descriptions as label-only rows and adds "..." when there are
        // more. For example, 7 clauses give 5 rows plus "...", while 3 clauses give 3 rows.
        const int MAX_CONTEXT_SUMMARY_ITEMS = 5;
        int numSummaryItems = measurementSubset.UserDefinedClauses.Count > MAX_CONTEXT_SUMMARY_ITEMS
            ? MAX_CONTEXT_SUMMARY_ITEMS
            : measurementSubset.UserDefinedClauses.Count;
        List<ProjectItemSummaryItem> contextSummaryItems = new();
        for (var i = 0; i < numSummaryItems; i++)
        {
            string description = UserDefinedClauseHelper.GetDescription(measurementSubset.UserDefinedClauses[i]);
            contextSummaryItems.Add(new(description, null));
        }

        if (measurementSubset.UserDefinedClauses.Count > MAX_CONTEXT_SUMMARY_ITEMS)
        {
            contextSummaryItems.Add(new("...", null));
        }

        IDisplayItemInWidgetButtonViewModel displayItemInWidgetButtonViewModel =
            _displayItemInWidgetButtonFactory.CreateDisplayInWidgetButtonViewModel(measurementSubset);
        IList<ProjectItemContextMenuItemViewModel>
            contextMenuViewModels = _contextMenuActionsFactory.Create(measurementSubset);


        IImage icon = new Bitmap(AssetLoader.Open(new Uri("avares://GUI/Assets/SubsetIcon.png")));

        string displayName = measurementSubset.MeasurementSubsetName;
        // Subsets are leaf items, so no child lists are passed.
        return new ProjectSectionItemViewModel(displayItemInWidgetButtonViewModel, displayName, icon,
            _domainEventPublisher,
            _projectItemHandleService,
            _selectedProjectItemService, measurementSubsetHandle, contextSummaryItems, contextMenuViewModels,
            _selectedProjectItemsService);
    }

    /// <summary>
    /// Shows a calibrated measurement with its calibration and sample measurements as one child
    /// list and its subsets as a second list. The measurements are built with the default flag, so
    /// they carry no calibrated-measurement rows.
    /// </summary>
    private IProjectSectionItemViewModel _createProjectSectionItemViewModelFromCalibratedMeasurement(
        CalibratedMeasurement calibratedMeasurement, IUnitOfWork uow)
    {
        Measurement calibrationMeasurement =
            uow.MeasurementRepository.GetCalibrationMeasurementFromCalibratedMeasurement(calibratedMeasurement);
        Measurement sampleMeasurement =
            uow.MeasurementRepository.GetSampleMeasurementFromCalibratedMeasurement(calibratedMeasurement);
        IEnumerable<MeasurementSubset> measurementSubsets =
            uow.MeasurementSubsetRepository.GetAllFromCalibratedMeasurement(calibratedMeasurement);

        //_createProjectSectionItemViewModelFromMeasurement returns IProjectSectionItemViewModels themselves containing sub item vms,
        //e.g. recordings, but we are not interested in those because we show all measurements anyway
        IProjectSectionItemViewModel calibrationMeasurementVm =
            _createProjectSectionItemViewModelFromMeasurement(calibrationMeasurement, uow);
        IProjectSectionItemViewModel sampleMeasurementVm =
            _createProjectSectionItemViewModelFromMeasurement(sampleMeasurement, uow);
        // The method-group Select is also deferred, so subset view models are built on
        // enumeration.
        IEnumerable<IProjectSectionItemViewModel> subsetVms =
            measurementSubsets.Select(_createProjectSectionItemViewModelFromMeasurementSubset);

        // Always exactly two entries: the calibration measurement first, then the sample
        // measurement.
        IEnumerable<IProjectSectionItemViewModel> allMeasurementVms =
            new[] { calibrationMeasurementVm, sampleMeasurementVm };


        //Context summary items
        ProjectItemHandle calibratedMeasurementHandle =
            _projectItemHandleService.CreateHandle(calibratedMeasurement);
        // Only the calibration type is summarized for a calibrated measurement.
        List<ProjectItemSummaryItem> contextSummaryItems = new()
        {
            new("Calibration Type",
                EnumHelper.GetDescription(calibratedMeasurement.CalibrationType) ?? "")
        };

        IDisplayItemInWidgetButtonViewModel displayItemInWidgetButtonViewModel =
            _displayItemInWidgetButtonFactory.CreateDisplayInWidgetButtonViewModel(calibratedMeasurement);
        IList<ProjectItemContextMenuItemViewModel>
            contextMenuViewModels = _contextMenuActionsFactory.Create(calibratedMeasurement);


        IImage icon = new Bitmap(AssetLoader.Open(new Uri("avares://GUI/Assets/CalibratedMeasurementIcon.png")));
        string displayName = calibratedMeasurement.Name;
        return new ProjectSectionItemViewModel(displayItemInWidgetButtonViewModel, displayName, icon,
            _domainEventPublisher,
            _projectItemHandleService, _selectedProjectItemService, calibratedMeasurementHandle,
            contextSummaryItems, contextMenuViewModels, _selectedProjectItemsService, allMeasurementVms,
            subsetVms);
    }

    public IEnumerable<IProjectSectionItemViewModel> CreateProjectSectionSampleRecordingViewModels()
    {
        using IUnitOfWork uow = _projectContext.CreateUnitOfWork();
        // ToList builds every view model before the using declaration disposes the unit of work at
        // the end of the method; returning the lazy query would run the mapping after disposal.
        return uow.RecordingRepository.GetAllOrphanSampleRecordings()
            .Select(r => _createProjectSectionItemViewModelFromRecording(r, true))
            .ToList();
    }

    public IEnumerable<IProjectSectionItemViewModel> CreateProjectSectionCalibrationRecordingViewModels()
    {
        using IUnitOfWork uow = _projectContext.CreateUnitOfWork();
        // Same pattern as the sample list; these items also get the reorder action.
        return uow.RecordingRepository.GetAllOrphanCalibrationRecordings()
            .Select(r => _createProjectSectionItemViewModelFromRecording(r, true))
            .ToList();
    }

    public IEnumerable<IProjectSectionItemViewModel> CreateProjectSectionCalibrationMeasurementsViewModels()
    {
        using IUnitOfWork uow = _projectContext.CreateUnitOfWork();
        // The true flag adds the calibrated-measurement and recording rows to each item.
        return uow.MeasurementRepository.GetAllCalibrationMeasurements()
            .Select(m => _createProjectSectionItemViewModelFromMeasurement(m, uow, true))
            .ToList();
    }

    /// <summary>
    /// Yields exactly two rows, with names joined by a comma and a line break. Each label takes a
    /// plural "s" unless there is exactly one name, so no calibrated measurements reads "Calibrated
    /// Measurements: None", while no recordings gives "Recordings" with an empty value.
    /// </summary>
    public static IEnumerable<ProjectItemSummaryItem> CreateCalibrationMeasurementListContextSummaryItems(
        IEnumerable<CalibratedMeasurement> owningCalibratedMeasurements, IEnumerable<Recording> recordings)
    {
        List<string> calibratedMeasurementNames = owningCalibratedMeasurements.Select(cm => cm.Name).ToList();
        string calibratedMeasurementStr = calibratedMeasurementNames.Count > 0
            ? String.Join(",\n", calibratedMeasurementNames)
            : "None";

        string pluralSLater = calibratedMeasurementNames.Count == 1 ? "" : "s";
        yield return new ProjectItemSummaryItem("Calibrated Measurement" + pluralSLater, calibratedMeasurementStr);

        IEnumerable<string> recordingNames = recordings.Select(r => r.GetDisplayName());
        // recordingNames is lazy, so Count and Join each enumerate it, calling GetDisplayName
        // twice per recording.
        pluralSLater = recordingNames.Count() == 1 ? "" : "s";
        yield return new ProjectItemSummaryItem("Recording" + pluralSLater,
            String.Join(",\n", recordingNames));
    }

    public IEnumerable<IProjectSectionItemViewModel> CreateProjectSectionCalibratedMeasurementsViewModels()
    {
        using IUnitOfWork uow = _projectContext.CreateUnitOfWork();
        // Every calibrated measurement in the project is listed, and ToList again materializes the
        // list inside the unit of work.
        return uow.CalibratedMeasurementRepository.GetAll()
            .Select(cm => _createProjectSectionItemViewModelFromCalibratedMeasurement(cm, uow))
            .ToList();
    }
}

/*
 * Builds the right-click context menu entries for each kind of project item, choosing labels and
 * the flag passed to each entry. The recording and measurement overloads open a unit of work from
 * the project context and use a repository query to decide that flag, so they depend on stored
 * project data. The calibrated measurement and subset overloads build their lists from the item
 * alone. All entries share the injected action instances.
 */
using Application.Services.Actions.ProjectItemActions;
using GUI.ViewModels.ProjectItems;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Services.Projects;

namespace GUI.Services.ActionButtonFactories;

public class RightClickProjectItemActionListFactory : IRightClickProjectItemActionListFactory
{
    /// <summary>
    /// Source of the short-lived units of work that the recording and measurement overloads use for
    /// their dependency queries.
    /// </summary>
    private readonly IProjectContext _projectContext;
    private readonly CreateMeasurementSubsetAction _createMeasurementSubsetAction;
    /// <summary>
    /// One action instance backs both the "Delete" and the "Ungroup" entries in the lists below.
    /// </summary>
    private readonly DeleteProjectItemAction _deleteProjectItemAction;
    private readonly UpdateMeasurementSubsetFilterAction _updateMeasurementSubsetFilterAction;
    private readonly SetRecordingFilterAction _setRecordingFilterAction;
    private readonly SetCalibratedMeasurementFilterAction _setCalibratedMeasurementFilterAction;
    private readonly GenerateCalibratedMeasurementReportAction _generateReportAction;
    private readonly RenameProjectItemAction _renameProjectItemAction;

    public RightClickProjectItemActionListFactory(IProjectContext projectContext,
        CreateMeasurementSubsetAction createMeasurementSubsetAction, DeleteProjectItemAction deleteProjectItemAction,
        UpdateMeasurementSubsetFilterAction updateMeasurementSubsetFilterAction,
        SetRecordingFilterAction setRecordingFilterAction,
        SetCalibratedMeasurementFilterAction setCalibratedMeasurementFilterAction,
        GenerateCalibratedMeasurementReportAction generateReportAction,
        RenameProjectItemAction renameProjectItemAction)
    {
        _projectContext = projectContext;
        _createMeasurementSubsetAction = createMeasurementSubsetAction;
        _deleteProjectItemAction = deleteProjectItemAction;
        _updateMeasurementSubsetFilterAction = updateMeasurementSubsetFilterAction;
        _setRecordingFilterAction = setRecordingFilterAction;
        _setCalibratedMeasurementFilterAction = setCalibratedMeasurementFilterAction;
        _generateReportAction = generateReportAction;
        _renameProjectItemAction = renameProjectItemAction;
    }


    public IList<ProjectItemContextMenuItemViewModel> Create(Recording recording, Measurement? parentMeasurement)
    {
        // The unit of work is disposed when the method returns, after the query has been evaluated
        // by Any().
        using var unitOfWork = _projectContext.CreateUnitOfWork();

        // Looks for measurements that hold this recording as a child. With none, both entries get
        // true; if even one measurement references it, both get false.
        if (!unitOfWork.MeasurementRepository.GetAllWithChildRecording(recording).Any())
        {
            return new List<ProjectItemContextMenuItemViewModel>()
            {
                new("Delete", _deleteProjectItemAction, true),
                new("Update Filter", _setRecordingFilterAction, true),
            };
        }

        return new List<ProjectItemContextMenuItemViewModel>()
        {
            new("Delete", _deleteProjectItemAction, false),
            new("Update Filter", _setRecordingFilterAction, false),
        };
    }

    /// <summary>
    /// Rename keeps its flag at true in both branches; only the "Ungroup" flag follows the query.
    /// </summary>
    public IList<ProjectItemContextMenuItemViewModel> Create(Measurement measurement)
    {
        using var unitOfWork = _projectContext.CreateUnitOfWork();

        // "Ungroup" gets true only when no calibrated measurement has been created from this
        // measurement; a single one turns it to false.
        if (!unitOfWork.CalibratedMeasurementRepository.GetAllFromMeasurement(measurement).Any())
        {
            return new List<ProjectItemContextMenuItemViewModel>()
            {
                new("Rename", _renameProjectItemAction, true),
                new("Ungroup", _deleteProjectItemAction, true)
            };
        }

        return new List<ProjectItemContextMenuItemViewModel>()
        {
            new("Rename", _renameProjectItemAction, true),
            new("Ungroup", _deleteProjectItemAction, false)
        };
    }

    public IList<ProjectItemContextMenuItemViewModel> Create(CalibratedMeasurement calibratedMeasurement)
    {
        // The label is "Add Filter" when there is no filter or the filter has zero user-defined
        // clauses. For example, a filter that has two clauses gets "Update Filter".
        var filterHeader = calibratedMeasurement.Filter is null || calibratedMeasurement.Filter.UserDefinedClauses.Count == 0
            ? "Add Filter"
            : "Update Filter";

        // Five fixed entries, each with the flag true, and no repository query, so this list never
        // depends on stored data.
        return new List<ProjectItemContextMenuItemViewModel>()
        {
            new ProjectItemContextMenuItemViewModel("Rename", _renameProjectItemAction, true),
            new ProjectItemContextMenuItemViewModel(filterHeader, _setCalibratedMeasurementFilterAction, true),
            new ProjectItemContextMenuItemViewModel("Ungroup", _deleteProjectItemAction, true),
            new ProjectItemContextMenuItemViewModel("Create Subset",_createMeasurementSubsetAction, true),
            new ProjectItemContextMenuItemViewModel("Generate PDF Report", _generateReportAction, true)
        };
    }

    /// <summary>
    /// Fixed list with no query, so it does not depend on stored data. Its filter entry uses the
    /// subset-specific update action, not the recording or calibrated measurement filter actions.
    /// </summary>
    public IList<ProjectItemContextMenuItemViewModel> Create(MeasurementSubset measurementSubset)
    {
        return new List<ProjectItemContextMenuItemViewModel>()
        {
            new ProjectItemContextMenuItemViewModel("Delete", _deleteProjectItemAction, true),
            new ProjectItemContextMenuItemViewModel("Update Filter", _updateMeasurementSubsetFilterAction, true)
        };
    }
}

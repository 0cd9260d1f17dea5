using Application.Services.Actions.UserInputPrompts;
using GUI.ViewModels.DialogWindows;
using WellaRia.Entities;
using WellaRia.Entities.Measurements;
using WellaRia.Services.ProjectItem;
using WellaRia.Services.Projects;
using WellaRia.Services.Repositories;
using WellaRia.ValueObjects;
using IdsInfrastructure.Services.ProjectItems;
using IdsInfrastructure.Services.Windows;
using Microsoft.Extensions.Logging;

namespace Application.Services.Actions.ProjectItemActions;

/// <summary>
///     Renames the selected project item by updating its name.
/// </summary>
public class RenameProjectItemAction : ProjectItemAction
{
    private readonly IUserEditNamePrompt _userEditNamePrompt;
    private readonly IProjectItemOperationFactory _projectItemOperationFactory;
    private readonly IErrorDialogWindowService _errorDialog;
    private readonly ILogger<RenameProjectItemAction> _logger;

    /// <summary>
    ///     Constructs a new <see cref="RenameProjectItemAction" /> with the given dependencies.
    /// </summary>
    /// <param name="projectContext">
    ///     The project context used to create unit of works.
    /// </param>
    /// <param name="selectedProjectItemService">
    ///     The <see cref="ISelectedProjectItemService" /> that provides information about the currently selected
    ///     project item.
    /// </param>
    /// <param name="projectItemHandleService">
    ///     The <see cref="IProjectItemHandleService" /> that resolves a project item to its handle.
    /// </param>
    /// <param name="userEditNamePrompt">
    ///     The user prompt used to get and validate the new name for the project item.
    /// </param>
    /// <param name="projectItemOperationFactory">
    ///     The factory used to create project item operation visitors, such as renaming.
    /// </param>
    /// <param name="errorDialog">
    ///     The dialog window service used to inform the user of errors that occur during the action.
    /// </param>
    /// <param name="logger">
    ///     The logger for this action.
    /// </param>
    public RenameProjectItemAction(
        IProjectContext projectContext,
        ISelectedProjectItemService selectedProjectItemService,
        IProjectItemHandleService projectItemHandleService,
        IUserEditNamePrompt userEditNamePrompt,
        IProjectItemOperationFactory projectItemOperationFactory,
        IErrorDialogWindowService errorDialog,
        ILogger<RenameProjectItemAction> logger)
        : base(projectContext, selectedProjectItemService, projectItemHandleService, logger)
    {
        _userEditNamePrompt = userEditNamePrompt;
        _projectItemOperationFactory = projectItemOperationFactory;
        _errorDialog = errorDialog;
        _logger = logger;
    }

    /// <summary>
    ///     Prompts the user for a new name for the selected project item, renames it accordingly and commits the change if a
    ///     new valid name is provided.
    /// </summary>
    /// <param name="uow">
    ///     The unit of work to use for data retrieval and commit.
    /// </param>
    /// <param name="projectItem">
    ///     The currently selected project item to rename.
    /// </param>
    /// <param name="projectItemHandle">
    ///     The handle of the currently selected project item.
    /// </param>
    protected override async Task ActOnProjectItemAsync(
        IUnitOfWork uow,
        IProjectItem projectItem,
        ProjectItemHandle projectItemHandle)
    {
        try
        {
            // Throws InvalidOperationException for types other than the two handled; CanExecute
            // admits only those, and anything that does reach here is caught below and shown in
            // the error dialog.
            var currentName = _getCurrentName(projectItem);

            // A null result covers both cancelling and confirming an unchanged name; nothing is
            // modified or committed in that case.
            var userPromptResult = await _userEditNamePrompt.PromptUserAsync(currentName, "Measurement Group");
            if (userPromptResult is null)
            {
                _logger.LogInformation("User cancelled rename or supplied no change.");
                return;
            }

            // The rename is applied through the visitor, and the item then decides how the new
            // name is stored.
            var projectItemOperationVisitor = _projectItemOperationFactory.CreateRenameOperation(userPromptResult);
            projectItem.Accept(projectItemOperationVisitor);
            // The unit of work is supplied by the base class, so committing here persists the
            // rename made on the item loaded from it.
            uow.Commit();

            _logger.LogInformation($"Renamed measurement group to {userPromptResult.ItemName}.");
        }
        catch (Exception ex)
        {
            // The exception is not rethrown: the user sees the dialog and the action completes
            // normally for the caller.
            _logger.LogError(ex, "Error renaming measurement group.");
            await _errorDialog.OpenDialogWindowAsync("Error Renaming Measurement Group", ex);
        }
    }

    /// <summary>
    ///     Determines whether or not this action can act on the given project item - a measurement or a calibrated
    ///     measurement.
    /// </summary>
    /// <param name="projectItem">
    ///     The currently selected project item.
    /// </param>
    /// <returns>
    ///     <see langword="true" /> if the project item is a measurement or a calibrated measurement; otherwise,
    ///     <see langword="false" />.
    /// </returns>
    protected override bool CanExecute(IProjectItem projectItem)
    {
        // Must stay in step with the switch in _getCurrentName, which throws for any type not
        // listed there.
        return projectItem is Measurement or CalibratedMeasurement;
    }

    private string _getCurrentName(IProjectItem projectItem)
    {
        return projectItem switch
        {
            Measurement measurement => measurement.MeasurementName,
            CalibratedMeasurement cmMeasurement => cmMeasurement.Name,
            _ => throw new InvalidOperationException("Rename is not supported for the selected project item.")
        };
    }
}

/*
 * Creates a new project in a user-chosen directory and makes it the current project. The whole
 * flow runs on a thread-pool task behind a loading dialog. ExecuteAsync asks for a directory
 * first, then settles unsaved changes in the current project by saving, discarding or cancelling.
 * It then closes any open project, builds the new one through the project factory and sets it on
 * the shared project context. Exceptions are logged and shown in an error dialog, and the loading
 * dialog is closed on every exit path.
 */
using System.IO;
using GUI.Services.UserInputPrompts;
using WellaRia.Services.Projects;
using IdsInfrastructure.Services.BackgroundTasks;
using IdsInfrastructure.Services.Project;
using IdsInfrastructure.Services.Windows;
using Application.Services.Actions.UserInputPrompts;
using Microsoft.Extensions.Logging;

namespace Application.Services.Actions.ProjectActions;

/// <inheritdoc />
public class CreateAndOpenProjectAction : ICreateAndOpenProjectAction
{
    /// <summary>
    /// Creates a new instance of the <see cref="CreateAndOpenProjectAction"/> class.
    /// </summary>
    /// <param name="backgroundTaskService">Service for creating background tasks.</param>
    /// <param name="userUnsavedChangesPrompt">Service for prompting the user about unsaved changes.</param>
    /// <param name="userSelectNewProjectDirectoryPrompt">Service for selecting the new project directory.</param>
    /// <param name="projectContext">Contains the current project.</param>
    /// <param name="loadingPrompt">Loading prompt to show while project is loading.</param>
    /// <param name="errorDialogWindowService">Service for displaying error dialog windows.</param>
    /// <param name="projectFactory">Factory for creating a new project.</param>
    /// <param name="logger">Logger for <see cref="CreateAndOpenProjectAction"/>.</param>
    public CreateAndOpenProjectAction(IBackgroundTaskService backgroundTaskService,
        IUserUnsavedChangesPrompt userUnsavedChangesPrompt,
        IUserSelectNewProjectDirectoryPrompt userSelectNewProjectDirectoryPrompt,
        IProjectContext projectContext,
        ILoadingPromptDialogWindowService loadingPrompt,
        IErrorDialogWindowService errorDialogWindowService,
        IProjectFactory projectFactory,
        ILogger<CreateAndOpenProjectAction> logger)
    {
        _backgroundTaskService = backgroundTaskService;
        _userUnsavedChangesPrompt = userUnsavedChangesPrompt;
        _userSelectNewProjectDirectoryPrompt = userSelectNewProjectDirectoryPrompt;
        _projectContext = projectContext;
        _loadingPrompt = loadingPrompt;
        _errorDialogWindowService = errorDialogWindowService;
        _projectFactory = projectFactory;
        _logger = logger;
    }

    // Declare the project created event
    public event EventHandler? ProjectCreated;

    /// <summary>
    /// Always returns true, so the action is offered whatever the current project state.
    /// </summary>
    public bool CanExecute()
    {
        return true;
    }

    public async Task ExecuteAsync()
    {
        // Awaiting the Task.Run keeps ExecuteAsync pending until the whole flow, including error
        // handling and dialog cleanup, has finished.
        await Task.Run(async () =>
        {
            try
            {
                // The dialog opens before the prompts, and the finally block closes it even when a
                // prompt cancels with an early return.
                await _loadingPrompt.ShowLoadingPromptDialog("Creating project...");

                _logger.LogInformation("Prompting user to select directory for new project...");
                var projectDirectoryPath = await _userSelectNewProjectDirectoryPrompt.PromptUserAsync();

                // A null or empty path counts as a cancel, and it returns before the current
                // project is saved or closed.
                if (string.IsNullOrEmpty(projectDirectoryPath))
                {
                    _logger.LogInformation("User cancelled the create and open project prompt.");
                    return;
                }

                // Prompt user to save current project changes.
                if (_projectContext.HasUnsavedChanges)
                {
                    var saveChangesToProjectFile = await _userUnsavedChangesPrompt.PromptUserAsync();
                    // The prompt result has three states: null cancels the whole action, true
                    // saves first, and false discards the changes and continues.
                    if (saveChangesToProjectFile == null)
                    {
                        _logger.LogInformation("User cancelled the unsaved changes prompt.");
                        return;
                    }
                    if (saveChangesToProjectFile == true)
                    {
                        // Save the project changes.
                        var saveProjectTask = _backgroundTaskService.StartSaveProjectBackgroundTask();
                        // The save task is started before the status text changes and is awaited,
                        // so saving finishes before the current project is closed below.
                        _loadingPrompt.SetLoadingPromptText("Saving project...");
                        await saveProjectTask;
                    }
                }

                if (_projectContext.ProjectContextIsSet)
                {
                    // If closing throws, the catch block reports it and no new project is created.
                    _projectContext.CloseCurrentProject();
                }

                _logger.LogInformation("Creating and opening project with path {ProjectDirectoryPath}...", projectDirectoryPath);
                _loadingPrompt.SetLoadingPromptText("Creating & opening project...");
                // With a Windows path such as C:\Projects\Demo, splitting on '\' gives "Demo" as
                // the last part, which becomes the project name. A path ending in a separator
                // gives an empty last part.
                var projectDirectoryPathParts = projectDirectoryPath.Split(Path.DirectorySeparatorChar);
                var lastPartOfPathSplit = projectDirectoryPathParts.Last();
                var project = _projectFactory.CreateNewProject(projectDirectoryPath, lastPartOfPathSplit);
                // This is the last step that can fail, so an exception anywhere earlier leaves the
                // new project unset.
                _projectContext.SetCurrentProject(project);
                _logger.LogInformation("Project created at {ProjectDirectoryPath}, loading project...", projectDirectoryPath);
                _logger.LogInformation("Project loaded.");
            }
            catch (Exception e)
            {
                // The exception is not rethrown, so callers of ExecuteAsync see normal completion
                // after the error dialog.
                _logger.LogError(e, "Error occurred while creating and opening project.");
                await _errorDialogWindowService.OpenDialogWindowAsync("Error Creating Project", e);
            }
            finally
            {
                _loadingPrompt.CloseLoadingPromptDialog();
            }
        });
    }

    /// <summary>
    /// All eight services are assigned once in the constructor and shared by every ExecuteAsync
    /// call.
    /// </summary>
    private IBackgroundTaskService _backgroundTaskService;
    private IUserUnsavedChangesPrompt _userUnsavedChangesPrompt;
    private IUserSelectNewProjectDirectoryPrompt _userSelectNewProjectDirectoryPrompt;
    private IProjectContext _projectContext;
    private ILoadingPromptDialogWindowService _loadingPrompt;
    private IErrorDialogWindowService _errorDialogWindowService;
    private IProjectFactory _projectFactory;
    private ILogger<CreateAndOpenProjectAction> _logger;
}

/*
 * Handles a request to close the program. It refuses while a loading dialog is already open.
 * Otherwise it shows its own loading dialog, waits for background tasks to finish and asks about
 * unsaved changes, saving if asked and stopping if the prompt is cancelled. It then closes any
 * open project and shuts the main process down. Errors are logged and shown in an error dialog,
 * and once this method shows its loading dialog, the dialog is closed on every path.
 */
using GUI.Services.UserInputPrompts;
using WellaRia.Services.Projects;
using IdsInfrastructure.Services;
using IdsInfrastructure.Services.BackgroundTasks;
using IdsInfrastructure.Services.Windows;
using Microsoft.Extensions.Logging;

namespace Application.Services.Actions.ProjectActions
{
    public class CloseProgramAction : ICloseProgramAction
    {
        private readonly ILoadingPromptDialogWindowService _loadingPrompt;
        private readonly ILogger<CloseProgramAction> _logger;
        private readonly IProjectContext _projectContext;
        private readonly IUserUnsavedChangesPrompt _userUnsavedChangesPrompt;
        private readonly IBackgroundTaskService _backgroundTaskService;
        private readonly IErrorDialogWindowService _errorDialogWindowService;

        public CloseProgramAction(ILoadingPromptDialogWindowService loadingPrompt, ILogger<CloseProgramAction> logger,
            IProjectContext projectContext, IUserUnsavedChangesPrompt userUnsavedChangesPrompt,
            IBackgroundTaskService backgroundTaskService, IErrorDialogWindowService errorDialogWindowService)
        {
            _loadingPrompt = loadingPrompt;
            _logger = logger;
            _projectContext = projectContext;
            _userUnsavedChangesPrompt = userUnsavedChangesPrompt;
            _backgroundTaskService = backgroundTaskService;
            _errorDialogWindowService = errorDialogWindowService;
        }

        #region Private Methods

        /// <summary>
        /// Waits for any background task that is in progress to complete before closing the program.
        /// </summary>
        private async Task _waitForBackgroundTasksToComplete()
        {
            // Polls once a second with no time limit until IsTaskInProgress is false; the prompt
            // text changes only if a task is running at the first check.
            if (_backgroundTaskService.IsTaskInProgress)
            {
                _loadingPrompt.SetLoadingPromptText("Waiting for background task to complete before closing...");
                while (_backgroundTaskService.IsTaskInProgress)
                {
                    await Task.Delay(1000);
                }
            }
        }

        /// <summary>
        /// If there are unsaved changes, prompts the user (and saves if requested).
        /// </summary>
        /// <returns>False if the close should be cancelled, true to continue closing.</returns>
        private async Task<bool> _saveProjectIfRequested()
        {
            if (!_projectContext.HasUnsavedChanges)
            {
                return true;
            }

            // The prompt has three outcomes: null cancels the close, true saves first and false
            // closes without saving.
            bool? saveProject = await _userUnsavedChangesPrompt.PromptUserAsync();

            if (saveProject == null)
            {
                return false;
            }

            if (saveProject.Value)
            {
                // Awaiting the save means a failed save throws into the catch in HandleClosing, so
                // ShutDown is never reached and the program stays open.
                Task saveProjectTask = _backgroundTaskService.StartSaveProjectBackgroundTask();
                _loadingPrompt.SetLoadingPromptText("Saving project, program will close when complete...");
                await saveProjectTask;
            }

            return true;
        }

        /// <summary>
        /// Closes the current project if one is open.
        /// </summary>
        private void _closeProjectIfOpen()
        {
            // Does nothing when no project is open, so the close goes straight on to shutdown.
            if (_projectContext.ProjectContextIsSet)
            {
                _logger.LogInformation("Closing current project " + _projectContext.ProjectName +
                                       "...");
                // Close the current project before shutting down to prevent multiple calls
                // to shut down from showing multiple "save changes to project" dialogs to the user.
                _projectContext.CloseCurrentProject();
            }
        }

        #endregion


        public async Task HandleClosing(IProcessService mainProcessService)
        {
            // An open loading prompt is taken as a sign that another operation is running. This
            // check comes before this method opens its own dialog, and the early return skips the
            // finally, so the other operation's dialog stays open.
            if (_loadingPrompt.LoadingPromptIsOpen)
            {
                _logger.LogInformation("Another operation is in progress, refusing to close the program.");

                await _errorDialogWindowService.OpenDialogWindowAsync("Cannot Close Program",
                    "The program can't be closed while an operation is in progress. Please wait for it to finish, then close the program again.");

                return;
            }

            try
            {
                // Shown inside the try, so the finally closes it after a cancel, an error or a
                // shutdown.
                await _loadingPrompt.ShowLoadingPromptDialog("Closing program...");
                await _waitForBackgroundTasksToComplete();

                #region Prompt User if Unsaved Changes in Project.

                if (!await _saveProjectIfRequested())
                {
                    _logger.LogInformation("User cancelled the close program prompt, aborting shutdown.");
                    return;
                }

                #endregion


                #region If project open : First Close

                _closeProjectIfOpen();

                #endregion

                _logger.LogInformation("Shutting down application...");
                // Reached only after the unsaved-changes step allowed the close and any open
                // project was closed; the finally block still runs afterwards.
                mainProcessService.ShutDown();
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error occurred while closing the program.");
                // After an error the program is not shut down, and the user sees the error dialog
                // instead.
                await _errorDialogWindowService.OpenDialogWindowAsync("Error Closing Program", e);
            }
            finally
            {
                _loadingPrompt.CloseLoadingPromptDialog();
            }
        }
    }
}

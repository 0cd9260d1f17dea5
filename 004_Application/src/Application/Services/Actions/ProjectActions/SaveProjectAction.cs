/*
 * Saves the current project through the background task service, but only when a project is open,
 * it has unsaved changes and no loading dialog is showing. Failures are logged and shown in an
 * error dialog, not rethrown.
 */
using System.Threading.Tasks;
using WellaRia.Services.Projects;
using IdsInfrastructure.Services.BackgroundTasks;
using IdsInfrastructure.Services.Windows;
using Microsoft.Extensions.Logging;

namespace Application.Services.Actions.ProjectActions
{
    /// <summary>
    ///     Action that saves the current project.
    /// </summary>
    public class SaveProjectAction : IProjectAction
    {
        private readonly IProjectContext m_ProjectContext;
        private readonly IBackgroundTaskService m_BackgroundTaskService;
        private readonly ILoadingPromptDialogWindowService m_LoadingPrompt;
        private readonly IErrorDialogWindowService m_ErrorDialog;
        private readonly ILogger<SaveProjectAction> m_Logger;

        public SaveProjectAction(IProjectContext projectContext, IBackgroundTaskService backgroundTaskService,
            ILoadingPromptDialogWindowService loadingPrompt, IErrorDialogWindowService errorDialog,
            ILogger<SaveProjectAction> logger)
        {
            m_ProjectContext = projectContext;
            m_BackgroundTaskService = backgroundTaskService;
            m_LoadingPrompt = loadingPrompt;
            m_ErrorDialog = errorDialog;
            m_Logger = logger;
        }

        public bool CanExecute()
        {
            // With no project open there is nothing to save, so the unsaved-changes flag is not
            // consulted.
            if (!m_ProjectContext.ProjectContextIsSet) return false;
            if (!m_ProjectContext.HasUnsavedChanges) return false;
            return true;
        }

        public async Task ExecuteAsync()
        {
            // The check is repeated here, so a call made without checking CanExecute first does
            // nothing.
            if (!CanExecute())
                return;

            // While the loading dialog is open, the call returns silently without saving, logging
            // or telling the user.
            if (m_LoadingPrompt.LoadingPromptIsOpen)
                return;

            try
            {
                await m_BackgroundTaskService.StartSaveProjectBackgroundTask();
            }
            catch (System.Exception ex)
            {
                m_Logger.LogError(ex, "Error occurred while saving the project.");
                await m_ErrorDialog.OpenDialogWindowAsync("Error Saving Project", ex);
            }
        }
    }
}

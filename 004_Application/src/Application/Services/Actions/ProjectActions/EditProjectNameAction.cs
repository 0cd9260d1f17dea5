/*
 * Renames the open project after asking the user for a new name through the edit-name prompt. It
 * does nothing when no project is open, when the prompt is cancelled, or when the returned
 * configuration is invalid.
 */
using Application.Services.Actions.UserInputPrompts;
using GUI.ViewModels.DialogWindows;
using WellaRia.Services.Projects;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace Application.Services.Actions.ProjectActions
{
    public class EditProjectNameAction : IEditProjectNameAction
    {
        private readonly IProjectContext _projectContext;
        private readonly IUserEditNamePrompt _userNamePrompt;
        private readonly ILogger<EditProjectNameAction> _logger;

        public EditProjectNameAction(
            IProjectContext projectContext,
            IUserEditNamePrompt userNamePrompt,
            ILogger<EditProjectNameAction> logger)
        {
            _projectContext = projectContext;
            _userNamePrompt = userNamePrompt;
            _logger = logger;
        }

        public bool CanExecute() => _projectContext.ProjectContextIsSet;

        public async Task ExecuteAsync()
        {
            if (!CanExecute())
            {
                return;
            }

            IUserDefinedRenamingConfiguration newProjectName =
                await _userNamePrompt.PromptUserAsync(_projectContext.ProjectName, "Project");
            // A null result comes from the prompt's cancel path.
            if (newProjectName == null)
            {
                _logger.LogInformation("User cancelled rename or supplied no change.");
                return;
            }

            // An invalid configuration ends the action without renaming and without logging.
            if (!newProjectName.ConfigurationIsValid())
            {
                return;
            }

            // Rename failures are logged and swallowed, so the caller's task completes normally.
            try
            {
                _projectContext.RenameCurrentProject(newProjectName.ItemName);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to rename project.");
            }
        }
    }
}

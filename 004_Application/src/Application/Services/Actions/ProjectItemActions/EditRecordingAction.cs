/*
 * Lets the user edit an existing recording, but only when no measurement refers to it as a child
 * recording. ActOnProjectItemAsync repeats the CanExecute check and prompts with the current
 * recording. It then passes the returned configuration to an edit operation visitor that the
 * recording accepts, and commits the unit of work. A cancel returns without changes; errors are
 * logged and shown in an error dialog, and the loading dialog is closed in finally.
 */
using Application.Services.UserInputPrompts;
using WellaRia.Entities;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Services.ProjectItem;
using WellaRia.Services.Projects;
using WellaRia.Services.Repositories;
using WellaRia.ValueObjects;
using IdsInfrastructure.Services.ProjectItems;
using IdsInfrastructure.Services.Windows;
using Microsoft.Extensions.Logging;

namespace Application.Services.Actions.ProjectItemActions
{
    public class EditRecordingAction : ProjectItemAction
    {
        /// <summary>
        /// This is kept so that CanExecute can open its own unit of work.
        /// </summary>
        private readonly IProjectContext _projectContext;
        private readonly ILogger<EditRecordingAction> _logger;
        private readonly IUserEditExistingRecordingPrompt _userEditExistingRecordingPrompt;
        private readonly ILoadingPromptDialogWindowService _loadingPrompt;
        private readonly IErrorDialogWindowService _errorDialog;
        private readonly IProjectItemOperationFactory _projectItemOperationFactory;

        public EditRecordingAction(
            IProjectContext projectContext,
            ISelectedProjectItemService selectedProjectItemService,
            IProjectItemHandleService projectItemHandleService,
            ILogger<EditRecordingAction> logger,
            IUserEditExistingRecordingPrompt userEditExistingRecordingPrompt,
            ILoadingPromptDialogWindowService loadingPrompt,
            IErrorDialogWindowService errorDialog,
            IProjectItemOperationFactory projectItemOperationFactory) : 
            base(projectContext, selectedProjectItemService, projectItemHandleService, logger)
        {
            _projectContext = projectContext;
            _logger = logger;
            _userEditExistingRecordingPrompt = userEditExistingRecordingPrompt;
            _loadingPrompt = loadingPrompt;
            _errorDialog = errorDialog;
            _projectItemOperationFactory = projectItemOperationFactory;
        }

        protected override async Task ActOnProjectItemAsync(
            IUnitOfWork uow, IProjectItem projectItem, ProjectItemHandle projectItemHandle)
        {
            try
            {
                _logger.LogInformation("Editing Recording");

                // The check is repeated at run time so the cast below cannot fail; a failed check
                // throws into the catch, so the user sees an error dialog.
                if (!CanExecute(projectItem))
                {
                    throw new InvalidOperationException("Cannot edit selected project item.");
                }

                Recording recording = (Recording)projectItem;
                var recordingConfig = await _userEditExistingRecordingPrompt.PromptUserAsync(recording);

                // The loading dialog opens before the cancel check, so a cancel passes through the
                // finally that closes it.
                await _loadingPrompt.ShowLoadingPromptDialog("Updating Recording...");

                if (recordingConfig == null)
                {
                    _logger.LogInformation("User cancelled the edit recording prompt.");
                    return;
                }

                // The prompt result is cast to IUserDefinedConfiguration for the factory; a result
                // of another type would throw InvalidCastException into the catch.
                var editVisitor =
                    _projectItemOperationFactory.CreateEditOperation((IUserDefinedConfiguration)recordingConfig);

                recording.Accept(editVisitor);
                // The commit follows Accept, so if the edit throws, no commit runs.
                uow.Commit();

                _logger.LogDebug("Recording edited successfully.");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error executing Edit Recording Action.");
                await _errorDialog.OpenDialogWindowAsync("Error Editing Recording", ex);
            }
            finally
            {
                _loadingPrompt.CloseLoadingPromptDialog();
            }
        }

        protected override bool CanExecute(IProjectItem projectItem)
        {
            // Non-recordings are rejected before any unit of work is opened.
            if (projectItem is not Recording recording)
            {
                return false;
            }

            using IUnitOfWork uow = _projectContext.CreateUnitOfWork();
            // One referencing measurement is enough to block the edit; the recording is editable
            // only when the query returns none.
            return !uow.MeasurementRepository.GetAllWithChildRecording(recording).Any();
        }
    }
}

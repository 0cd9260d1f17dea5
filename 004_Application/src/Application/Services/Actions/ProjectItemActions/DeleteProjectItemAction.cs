/*
 * Deletes the selected project item through a delete operation visitor that the factory builds on
 * the given unit of work. A confirmation prompt may come first, and a persisted user setting
 * decides whether it is shown. When the user confirms, their choice about seeing the prompt again
 * is saved to the user config before the item is deleted. A failure to publish domain events after
 * the deletion is only logged; other failures also open an error dialog. CanExecute builds a
 * throwaway delete operation on its own short-lived unit of work and asks it whether the item is
 * supported.
 */
using Application.Services.Actions.UserInputPrompts;
using WellaRia.Entities;
using WellaRia.Services.ProjectItem;
using WellaRia.Services.Projects;
using WellaRia.Services.Repositories;
using WellaRia.ValueObjects;
using IdsInfrastructure.Services.IdsConfiguration;
using IdsInfrastructure.Services.ProjectItems;
using IdsInfrastructure.Services.Windows;
using Microsoft.Extensions.Logging;

namespace Application.Services.Actions.ProjectItemActions
{
    public class DeleteProjectItemAction : ProjectItemAction
    {
        private readonly IProjectItemOperationFactory _projectItemOperationFactory;
        private readonly ILoadingPromptDialogWindowService _loadingPrompt;
        private readonly IErrorDialogWindowService _errorDialog;
        private readonly IUserDeleteProjectItemPrompt _confirmDeleteProjectItemPrompt;
        private readonly IUserConfigRepository _userConfigRepository;
        private readonly ILogger<DeleteProjectItemAction> _logger;

        public DeleteProjectItemAction(
            ISelectedProjectItemService selectedProjectItemService, 
            IProjectContext projectContext,
            IProjectItemHandleService projectItemHandleService,
            IProjectItemOperationFactory projectItemOperationFactory,
            ILoadingPromptDialogWindowService loadingPrompt,
            IErrorDialogWindowService errorDialog,
            IUserDeleteProjectItemPrompt confirmDeleteProjectItemPrompt,
            IUserConfigRepository userConfigRepository,
            ILogger<DeleteProjectItemAction> logger)
            : base(projectContext, selectedProjectItemService, projectItemHandleService, logger)
        {
            _projectItemOperationFactory = projectItemOperationFactory;
            _loadingPrompt = loadingPrompt;
            _errorDialog = errorDialog;
            _confirmDeleteProjectItemPrompt = confirmDeleteProjectItemPrompt;
            _userConfigRepository = userConfigRepository;
            _logger = logger;
        }

        protected override async Task ActOnProjectItemAsync(IUnitOfWork uow, IProjectItem projectItem, ProjectItemHandle projectItemHandle)
        {
            try
            {
                // A missing user config throws into the general catch, so the user sees an error
                // dialog and nothing is deleted.
                var userConfig = _userConfigRepository.RetrieveUserConfig()
                    ?? throw new InvalidOperationException("User Configuration not found.");

                if (userConfig.ShowDeleteProjectItemPromptInFuture)
                {
                    _logger.LogInformation("Prompting user to confirm deletion of Project Item...");
                    var userConfirmation = await _confirmDeleteProjectItemPrompt.PromptUserAsync(projectItem, projectItemHandle);
                    // Declining returns before the setting is saved, so the preference changes
                    // only when a delete is confirmed.
                    if (!userConfirmation.DeleteDesired)
                    {
                        return;
                    }
                    var userConfigToBeUpdated = userConfirmation.ShowPromptInFuture;
                    userConfig.UpdateShowDeleteProjectItemPromptInFuture(userConfigToBeUpdated);
                    // The preference is persisted before the deletion runs, so it stays updated
                    // even if the deletion then fails.
                    _userConfigRepository.UpdateAndPersistUserConfig(userConfig);
                }

                _logger.LogInformation("Deleting Project Item...");
                // The delete operation is tied to this unit of work, and the Commit below saves
                // its work.
                var deleteService = _projectItemOperationFactory.CreateDeleteOperation(uow);
                await _loadingPrompt.ShowLoadingPromptDialog("Deleting Project Item...");
                // Accept hands the item to the delete operation visitor, which applies the removal
                // for that item's type.
                projectItem.Accept(deleteService);
                uow.Commit();
                _logger.LogInformation("Project Item deleted.");
            }
            // If just a DomainEventPublishingException is thrown, then just log an error.
            // This indicates that the project item was deleted, but there was an error handling the deletion.
            catch (DomainEventPublishingException ex)
            {
                // This catch must stay above the general Exception catch, because C# requires the
                // more specific type to come first.
                _logger.LogError(ex, "Project item was deleted, but handling its deletion failed.");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error occurred while deleting project item.");
                // Here the error is logged before the dialog opens, so the log entry exists while
                // the dialog is awaited.
                await _errorDialog.OpenDialogWindowAsync("Error Deleting Project Item", ex);
            }
            finally
            {
                _loadingPrompt.CloseLoadingPromptDialog();
            }
        }

        protected override bool CanExecute(IProjectItem projectItem)
        {
            using IUnitOfWork uow = ProjectContext.CreateUnitOfWork();
            // Each call creates and disposes a fresh unit of work only to build the delete
            // operation that answers ProjectItemSupported.
            return _projectItemOperationFactory.CreateDeleteOperation(uow).ProjectItemSupported(projectItem);
        }
    }
}

using GUI.ViewModels.DialogWindows;
using WellaRia.Entities.Measurements;
using IdsInfrastructure.Constants;
using IdsInfrastructure.Services.Windows;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Application.Services.Actions.UserInputPrompts
{
    public interface IUserEditNamePrompt
    {
        /// <summary>
        /// Public API for prompting a user for a new name.
        /// </summary>
        /// <param name="itemToRename">The item being renamed.</param>
        Task<IUserDefinedRenamingConfiguration> PromptUserAsync(string itemToRename, string titleInfo);
    }

    /// <summary>
    /// Turns the event-driven dialog into a Task. Each call creates a new TaskCompletionSource,
    /// which the view model's submission or cancel event completes.
    /// </summary>
    public class UserEditNamePrompt : IUserEditNamePrompt
    {
        private readonly IDialogWindowService _dialogWindowService;
        private readonly IEnumerable<IReadOnlyList<string>> _nanoPoresByChipType;
        private TaskCompletionSource<IUserDefinedRenamingConfiguration> _taskCompletionSource;

        public UserEditNamePrompt(IDialogWindowService dialogWindowService)
        {
            // Nanopore ID lists, one per chip type, passed to every dialog this prompt opens.
            _nanoPoresByChipType = new List<IReadOnlyList<string>>()
                { NanoporeIdConstants.ChannelIds, NanoporeIdConstants.OlgsChannelIds, NanoporeIdConstants.OlhsIds };
            _dialogWindowService = dialogWindowService;
        }

        /// <summary>
        /// This method prompts the user to enter a new name for an item being renamed.
        /// </summary>
        /// <returns>The configuration object containing the new name and nanopore, or null if the dialog is closed.</returns>
        public async Task<IUserDefinedRenamingConfiguration> PromptUserAsync(string itemToRename, string titleInfo)
        {
            // Kept in a field rather than a local so the event handlers can complete it.
            _taskCompletionSource =
                new TaskCompletionSource<IUserDefinedRenamingConfiguration>();
            var vm = new UserEditNameDialogWindowViewModel(_nanoPoresByChipType,itemToRename, titleInfo);
            vm.RenamingSubmission += OnSubmissionMade;
            vm.Cancel += OnCancelMade;
            _dialogWindowService.OpenDialogWindow(vm);
            return await _taskCompletionSource.Task;
        }

        private void OnSubmissionMade(object sender, EventArgs eventArgs)
        {
            // A submission whose sender is not a renaming configuration is ignored, and the
            // awaiting task stays pending.
            if (sender is IUserDefinedRenamingConfiguration configuration)
            {
                _taskCompletionSource?.SetResult(configuration);
            }
        }
        private void OnCancelMade(object sender, EventArgs eventArgs)
        {
            // Callers recognise cancellation by this null result.
            _taskCompletionSource?.SetResult(null);
        }
    }
}

using System;
using System.Threading.Tasks;
using Application.Services.Actions.UserInputPrompts;
using Avalonia.Threading;
using GUI.Utilities;
using GUI.ViewModels.DialogWindows;
using GUI.Views;

namespace GUI.Services.UserInputPrompts;

/// <summary>
/// This class provides the system with the ability to prompt the user to rename a measurement group with a dialog window.
/// </summary>
public class UserEditNamePrompt : IUserEditNamePrompt, IDialogWindowPrompt
{
    private MainWindowContainerService _mainWindowContainerService;
    private IDialogWindowViewModelFactory _dialogWindowViewModelFactory;
    private EditNameDialogWindow? _dialogWindow;
    public UserEditNamePrompt(MainWindowContainerService mainWindowContainerService,
                                IDialogWindowViewModelFactory dialogWindowViewModelFactory)
    {
        _mainWindowContainerService = mainWindowContainerService;
        _dialogWindowViewModelFactory = dialogWindowViewModelFactory;
    }

    /// <summary>
    /// Prompts the user to rename a measurement group.
    /// </summary>
    /// <param name="currentName">The measurement group's current name.</param>
    /// <param name="itemToRename">The type of item being renamed (display only).</param>
    /// <returns>The renaming configuration, or null if renaming was cancelled.</returns>
    public async Task<IUserDefinedRenamingConfiguration?> PromptUserAsync(string currentName, string itemToRename)
    {
        // Only one rename dialog per prompt instance; a second call while one is showing throws.
        if (_dialogWindow != null)
        {
            throw new InvalidOperationException("Cannot rename measurement group while another rename prompt is open.");
        }

        // The configuration starts from the current name, so the dialog opens pre-filled with it.
        UserDefinedRenamingConfiguration config = new UserDefinedRenamingConfiguration(currentName);

        // itemToRename is passed through only for display.
        IEditNameDialogWindowViewModel windowViewModel = _dialogWindowViewModelFactory.CreateEditNameDialogWindowViewModel(this, config, itemToRename);

        bool? dialogCancelled = await Dispatcher.UIThread.InvokeAsync(() =>
        {
            _dialogWindow = new EditNameDialogWindow
            {
                DataContext = windowViewModel
            };

            return _dialogWindow.ShowDialog<bool?>(_mainWindowContainerService.MainWindowInstance);
        });

        // Cleared so the next prompt can open; Close may already have cleared it.
        _dialogWindow = null;

        // Only an explicit false confirms; true and null both mean cancelled.
        if (dialogCancelled != false)
        {
            return null;
        }

        // The configuration holding the name entered in the dialog.
        return config;
    }

    /// <summary>
    /// Closes the prompt with the given cancellation result.
    /// </summary>
    public void Close(bool cancelled)
    {
        if (_dialogWindow == null)
        {
            throw new InvalidOperationException("Cannot close prompt while no prompt is open.");
        }

        // The cancelled flag becomes the dialog result that PromptUserAsync reads.
        _dialogWindow.Close(cancelled);
        _dialogWindow = null;
    }
}

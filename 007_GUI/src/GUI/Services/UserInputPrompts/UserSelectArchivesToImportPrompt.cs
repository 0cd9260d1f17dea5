using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Application.Services.Actions.UserInputPrompts;
using Avalonia.Threading;
using GUI.Utilities;
using GUI.ViewModels.DialogWindows;
using GUI.Views;

namespace GUI.Services.UserInputPrompts;

/// <summary>
/// This class provides the system with the ability to prompt the user to select which archives to import,
/// with a dialog window.
/// </summary>
public class UserSelectArchivesToImportPrompt : IUserSelectArchivesToImportPrompt, ISelectArchivesToImportDialogWindowPrompt
{
    private IDialogWindowViewModelFactory _dialogWindowViewModelFactory;
    private MainWindowContainerService _mainWindowContainerService;
    private SelectArchivesToImportDialogWindow? _dialogWindow;
    public UserSelectArchivesToImportPrompt(
        IDialogWindowViewModelFactory dialogWindowViewModelFactory,
        MainWindowContainerService mainWindowContainerService)
    {
        _dialogWindowViewModelFactory = dialogWindowViewModelFactory;
        _mainWindowContainerService = mainWindowContainerService;
    }

    /// <summary>
    /// Prompts the user to select which of the archives to open to import.
    /// </summary>
    /// <param name="archiveFilePaths">The archive file paths to choose from.</param>
    /// <returns>
    /// The selected archive file paths, or null if the user cancels the import.
    /// </returns>
    public async Task<IReadOnlyList<string>?> PromptUserAsync(IEnumerable<string> archiveFilePaths)
    {
        // Only one dialog per prompt instance; a second call while one is showing throws.
        if (_dialogWindow != null)
        {
            throw new InvalidOperationException("Cannot prompt user to select archives to import while the same prompt is already open.");
        }

        // The view model receives this prompt so it can close the dialog with the chosen paths.
        var windowViewModel = _dialogWindowViewModelFactory.CreateSelectArchivesToImportDialogWindowViewModel(this, archiveFilePaths);

        try
        {
            // The dialog's result is the selection itself: the list passed to Close, or null on
            // cancel.
            return await Dispatcher.UIThread.InvokeAsync(() =>
            {
                _dialogWindow = new SelectArchivesToImportDialogWindow
                {
                    DataContext = windowViewModel
                };

                return _dialogWindow.ShowDialog<IReadOnlyList<string>?>(_mainWindowContainerService.MainWindowInstance);
            });
        }
        finally
        {
            // Cleared in finally, so a failed show cannot leave this prompt marked as open.
            _dialogWindow = null;
        }
    }

    /// <summary>
    /// The given list becomes the dialog result returned by PromptUserAsync; null reports a cancel.
    /// </summary>
    public void Close(IReadOnlyList<string>? selectedArchiveFilePaths)
    {
        if (_dialogWindow == null)
        {
            throw new InvalidOperationException("Cannot close prompt while no prompt is open.");
        }

        _dialogWindow.Close(selectedArchiveFilePaths);
    }
}

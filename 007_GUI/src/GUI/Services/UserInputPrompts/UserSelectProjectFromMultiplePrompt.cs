/*
 * Shows a modal dialog listing project files and returns the path chosen, or null. A view model
 * built by the factory with this prompt drives the dialog, and Close ends it with a path that
 * becomes the awaited result. Only one such dialog may be open at a time.
 */
using Application.Services.Actions.UserInputPrompts;
using Avalonia.Controls;
using GUI.Utilities;
using GUI.ViewModels.DialogWindows;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Avalonia.Threading;
using GUI.Views;

namespace GUI.Services.UserInputPrompts;

public class UserSelectProjectFromMultiplePrompt : IUserSelectProjectFromMultiplePrompt, ISelectProjectDialogWindowPrompt
{
    private readonly IDialogWindowViewModelFactory _dialogWindowViewModelFactory;
    private readonly MainWindowContainerService _mainWindowContainerService;

    public UserSelectProjectFromMultiplePrompt(IDialogWindowViewModelFactory dialogWindowViewModelFactory, MainWindowContainerService mainWindowContainerService)
    {
        _dialogWindowViewModelFactory = dialogWindowViewModelFactory;
        _mainWindowContainerService = mainWindowContainerService;
    }

    public async Task<string?> PromptUserAsync(IEnumerable<string> projectFilePaths)
    {
        // A second call while the first dialog is still open throws instead of opening another
        // dialog.
        if (_dialogWindow is not null)
        {
            throw new InvalidOperationException(
                "Cannot prompt user to select a project while the same prompt is already open.");
        }

        var windowViewModel = _dialogWindowViewModelFactory.CreateSelectProjectDialogWindowViewModel(this, projectFilePaths);
        try
        {
            // The window is built and shown on the UI thread, because Avalonia controls must be
            // created there. The awaited task completes when the dialog closes.
            return await Dispatcher.UIThread.InvokeAsync(() =>
            {
                _dialogWindow = new SelectProjectDialogWindow
                {
                    DataContext = windowViewModel
                };
                return _dialogWindow.ShowDialog<string?>(_mainWindowContainerService.MainWindowInstance);
            });
        }
        finally
        {
            // Clearing the field in finally lets the next prompt open even if showing the dialog
            // threw.
            _dialogWindow = null;
        }
    }

    private SelectProjectDialogWindow? _dialogWindow;
    public void Close(string? selectedProjectFilePath)
    {
        if (_dialogWindow is null)
        {
            throw new InvalidOperationException("Cannot close prompt while no prompt is open.");
        }
        _dialogWindow.Close(selectedProjectFilePath);
    }
}

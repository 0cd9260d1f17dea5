using System;
using System.Threading.Tasks;
using Application.Services.Actions.UserInputPrompts;
using Avalonia.Threading;
using GUI.Utilities;
using GUI.ViewModels.DialogWindows;
using GUI.Views;
using Microsoft.Extensions.Logging;

namespace GUI.Services.UserInputPrompts;

/// <summary>
/// This class provides the system with the ability to prompt the user to choose whether to keep the recordings
/// already imported when a long-running import is cancelled, with a warning dialog window.
/// </summary>
public class UserKeepCancelledImportPrompt : IUserKeepCancelledImportPrompt, IDialogWindowPrompt
{
    private IDialogWindowViewModelFactory _windowViewModelFactory;
    private MainWindowContainerService _mainWindowContainerService;
    private ILogger<UserKeepCancelledImportPrompt> _logger;
    private KeepCancelledImportDialogWindow? _dialogWindow;
    public UserKeepCancelledImportPrompt(
        IDialogWindowViewModelFactory windowViewModelFactory,
        MainWindowContainerService mainWindowContainerService,
        ILogger<UserKeepCancelledImportPrompt> logger)
    {
        _windowViewModelFactory = windowViewModelFactory;
        _mainWindowContainerService = mainWindowContainerService;
        _logger = logger;
    }

    /// <summary>
    /// Warns the user that the recordings already imported will be deleted unless they choose to keep them.
    /// </summary>
    /// <param name="importedRecordingCount">The number of recordings already imported when the cancel happened.</param>
    /// <returns>True if the recordings should be kept; false if they should be deleted.</returns>
    public async Task<bool> PromptUserToKeepImportedRecordingsAsync(int importedRecordingCount)
    {
        // Only one dialog per prompt instance; a second call while one is showing throws.
        if (_dialogWindow != null)
        {
            throw new InvalidOperationException("Cannot ask about the imported recordings while the same prompt is already open.");
        }

        var windowViewModel = _windowViewModelFactory.CreateKeepCancelledImportDialogWindowViewModel(this, importedRecordingCount);

        try
        {
            // The window is shown without a result type, so the value passed to Close is never
            // read here; the answer comes from the view model instead.
            await Dispatcher.UIThread.InvokeAsync(() =>
            {
                _dialogWindow = new KeepCancelledImportDialogWindow
                {
                    DataContext = windowViewModel
                };

                return _dialogWindow.ShowDialog(_mainWindowContainerService.MainWindowInstance);
            });
        }
        finally
        {
            // Cleared in finally, so an exception while showing cannot leave this prompt marked as
            // open.
            _dialogWindow = null;
        }

        // Recordings are kept unless DeleteChosen is true. For example, DeleteChosen false gives
        // keepRecordings true.
        bool keepRecordings = !windowViewModel.DeleteChosen;
        _logger.LogInformation($"User's response to keeping the {importedRecordingCount} recording(s) imported before the cancel: {keepRecordings}");
        return keepRecordings;
    }

    public void Close(bool cancelled)
    {
        if (_dialogWindow == null)
        {
            throw new InvalidOperationException("Cannot close prompt while no prompt is open.");
        }

        _dialogWindow.Close(cancelled);
        _dialogWindow = null;
    }
}

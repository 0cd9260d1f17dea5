/*
 * Asks the user whether to convert an archive file and, when offered, whether the same answer
 * should apply to the remaining archives. The method builds the view model from the file name and
 * that offer, then shows a modal dialog over the main window on the UI thread. Close ends the
 * dialog with the cancelled flag as its nullable result. The stored window is cleared in a finally
 * block, so the one-prompt-at-a-time guard reopens after both success and failure.
 */
using Application.Services.Actions.UserInputPrompts;
using Avalonia.Threading;
using GUI.Utilities;
using GUI.ViewModels.DialogWindows;
using GUI.Views;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace GUI.Services.UserInputPrompts;

public class UserConvertArchivePrompt : IUserConvertArchivePrompt, IDialogWindowPrompt
{
    private readonly IDialogWindowViewModelFactory _windowViewModelFactory;
    private readonly MainWindowContainerService _mainWindowContainerService;
    private readonly ILogger<UserConvertArchivePrompt> _logger;

    private ConvertArchiveDialogWindow? _dialogWindow;

    public UserConvertArchivePrompt(
        IDialogWindowViewModelFactory windowViewModelFactory,
        MainWindowContainerService mainWindowContainerService,
        ILogger<UserConvertArchivePrompt> logger
    )
    {
        _windowViewModelFactory = windowViewModelFactory;
        _mainWindowContainerService = mainWindowContainerService;
        _logger = logger;
    }


    public async Task<ConvertArchivePromptResult> PromptUserToConvertArchiveAsync(string archiveFileName,
        bool offerToApplyToRemainingArchives)
    {
        if (_dialogWindow != null)
            throw new InvalidOperationException(
                "Cannot prompt user to convert an archive while the same prompt is already open.");

        IConvertArchiveDialogWindowViewModel windowViewModel =
            _windowViewModelFactory.CreateConvertArchiveDialogWindowViewModel(this, archiveFileName,
                offerToApplyToRemainingArchives);

        bool declined;
        try
        {
            // A null dialog result counts as declined, the same as Close(true); only a false
            // result, as from Close(false), gives an accepted conversion.
            declined = await Dispatcher.UIThread.InvokeAsync(() =>
            {
                _dialogWindow = new ConvertArchiveDialogWindow
                {
                    DataContext = windowViewModel
                };
                return _dialogWindow.ShowDialog<bool?>(_mainWindowContainerService.MainWindowInstance);
            }) ?? true;
        }
        finally
        {
            _dialogWindow = null;
        }

        // The view model's flag counts only when the offer was made: with
        // offerToApplyToRemainingArchives false the result is false even if the view model holds
        // true.
        bool applyToRemainingArchives = offerToApplyToRemainingArchives && windowViewModel.ApplyToRemainingArchives;
        _logger.LogInformation("User's response to converting archive {ArchiveFileName}: {Result} (apply to remaining archives: {ApplyToRemaining})",
            archiveFileName, !declined, applyToRemainingArchives);
        return new ConvertArchivePromptResult(!declined, applyToRemainingArchives);
    }

    public void Close(bool cancelled)
    {
        if (_dialogWindow == null)
            throw new InvalidOperationException("Cannot close prompt while no prompt is open.");

        _dialogWindow.Close(cancelled);
        _dialogWindow = null;
    }
}

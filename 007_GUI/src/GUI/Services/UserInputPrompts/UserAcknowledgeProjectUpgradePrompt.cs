/*
 * Shows a modal dialog over the main window that lists schema update messages and waits for the
 * user to close it. Only one such dialog can be open at a time. The view model gets this prompt as
 * its closer, so the dialog is ended through Close, whose argument becomes the awaited result. A
 * window closed without a result counts as true.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Threading;
using Application.Services.Actions.UserInputPrompts;
using GUI.Utilities;
using GUI.ViewModels.DialogWindows;

namespace GUI.Services.UserInputPrompts;

public class UserAcknowledgeProjectUpgradePrompt(
    IDialogWindowViewModelFactory windowViewModelFactory,
    MainWindowContainerService mainWindowContainerService
)
    : IUserAcknowledgeProjectUpgradePrompt, IDialogWindowPrompt
{
    private AcknowlegeProjectUpgradeDialogWindow? _dialogWindow;

    public async Task<bool> PromptUserToAcknowledgeUpgradeAsync(IEnumerable<string> schemaUpdateInfoMessages)
    {
        // Guards against stacking a second dialog while one is still shown.
        if (_dialogWindow != null)
            throw new System.InvalidOperationException("Cannot prompt user to acknowledge project upgrade while the " +
                                                       "same prompt is already open.");
        var windowViewModel = windowViewModelFactory.CreateAcknowledgeProjectUpgradeDialogWindowViewModel(
            this,
            schemaUpdateInfoMessages);

        // The window has to be created and shown on the UI thread. The awaited ShowDialog result
        // is a nullable bool, and null is read as true.
        return await Dispatcher.UIThread.InvokeAsync(() =>
        {
            _dialogWindow = new AcknowlegeProjectUpgradeDialogWindow
            {
                DataContext = windowViewModel
            };
            // Clears the field however the window closes, so a later prompt is allowed.
            _dialogWindow.Closed += (_, _) => _dialogWindow = null;
            return _dialogWindow.ShowDialog<bool?>(mainWindowContainerService.MainWindowInstance!);
        }) ?? true;
    }

    public void Close(bool cancelled)
    {
        if (_dialogWindow == null) throw new System.InvalidOperationException("Cannot close prompt while no prompt"
                                                                              + " is open.");
        // The argument becomes the ShowDialog result that PromptUserToAcknowledgeUpgradeAsync
        // returns.
        _dialogWindow.Close(cancelled);
        _dialogWindow = null;
    }
}

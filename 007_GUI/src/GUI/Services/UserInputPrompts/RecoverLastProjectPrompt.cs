/*
 * Shows a modal dialog asking whether to reopen a recovered project and returns the answer as a
 * bool. PromptUserToRecoverLastProjectAsync builds the view model through the factory, handing it
 * this prompt, then creates and shows the window on the UI thread over the main window. Close ends
 * that dialog, passing its cancelled flag as the dialog result, and clears the stored window. The
 * _dialogWindow field allows only one such prompt to be open at a time.
 */
using Application.Services.Actions.UserInputPrompts;
using Avalonia.Threading;
using GUI.Utilities;
using GUI.ViewModels;
using GUI.ViewModels.DialogWindows;
using GUI.Views;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace GUI.Services.UserInputPrompts;

public class RecoverLastProjectPrompt : IRecoverLastProjectPrompt, IDialogWindowPrompt
{
    private readonly IDialogWindowViewModelFactory _windowViewModelFactory;
    private readonly MainWindowContainerService _mainWindowContainerService;
    private readonly ILogger<RecoverLastProjectPrompt> _logger;

    /// <summary>
    /// Non-null while a dialog is showing; it is set inside the UI-thread call and cleared by
    /// Close.
    /// </summary>
    private RecoverLastProjectDialogWindow? _dialogWindow;
    
    public RecoverLastProjectPrompt(
        IDialogWindowViewModelFactory windowViewModelFactory, 
        MainWindowContainerService mainWindowContainerService, 
        ILogger<RecoverLastProjectPrompt> logger
    )
    {
        _windowViewModelFactory = windowViewModelFactory;
        _mainWindowContainerService = mainWindowContainerService;
        _logger = logger;
    }


    public async Task<bool> PromptUserToRecoverLastProjectAsync(string recoveredProjectName)
    {
        if (_dialogWindow != null)
            throw new InvalidOperationException("Cannot prompt user for measurement filter while another prompt is open.");
        
        IRecoverLastProjectDialogWindowViewModel windowViewModel = _windowViewModelFactory.CreateRecoveredProjectDialogWindowViewModel(this, recoveredProjectName);
        
        
        // The dialog result is the cancelled flag given to Close, so true means the user declined
        // and the method returns its negation; Close(false) therefore yields true.
        bool declined = await Dispatcher.UIThread.InvokeAsync(() =>
        {
            _dialogWindow = new RecoverLastProjectDialogWindow()
            {
                DataContext = windowViewModel
            };
            return _dialogWindow.ShowDialog<bool>(_mainWindowContainerService.MainWindowInstance);
        });

        _logger.LogInformation("User's response to recovering last project: {Result}", !declined);
        
        return !declined;
    }

    public void Close(bool cancelled)
    {
        if (_dialogWindow == null)
            throw new InvalidOperationException("Cannot close prompt while no prompt is open.");
        
        _dialogWindow.Close(cancelled);
        _dialogWindow = null;
    }
}

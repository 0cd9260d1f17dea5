/*
 * Shows modal error windows over the main window, building each one's view model from the heading,
 * the message, this service and the button factory. Opening runs on the UI thread and completes
 * only when the dialog closes. The latest dialog is kept in a field so that
 * CloseLoadingPromptDialog can close it later from any thread.
 */
using System;
using GUI.Utilities;
using IdsInfrastructure.Services.Windows;
using GUI.ViewModels;
using GUI.ViewModels.DialogWindows;
using System.Threading.Tasks;
using Avalonia.Threading;

namespace GUI.Services;

public class ErrorDialogWindowService : IErrorDialogWindowService
{
    private readonly MainWindowContainerService _mainWindowContainer;
    private readonly IButtonViewModelFactory _buttonViewModelFactory;
    /// <summary>
    /// Holds only the most recently opened dialog; opening another one replaces this reference.
    /// </summary>
    private ErrorWindow? dialog;
    
    public ErrorDialogWindowService(
        MainWindowContainerService mainWindowContainer,
        IButtonViewModelFactory buttonViewModelFactory)
    {
        _mainWindowContainer = mainWindowContainer;
        _buttonViewModelFactory = buttonViewModelFactory;
    }
    
    public async Task OpenDialogWindowAsync(string heading, Exception exception)
    {
        // Only the exception's Message is shown; the stack trace and inner exceptions are not
        // passed on.
        await OpenDialogWindowAsync(heading, exception.Message);
    }
    
    public async Task OpenDialogWindowAsync(string heading, string message)
    {
        await Dispatcher.UIThread.InvokeAsync(async () =>
        {
            dialog = new ErrorWindow();
            // The service passes itself in, so the view model can call back into it, for example
            // to close the dialog.
            var dialogWindowViewModel = new ErrorDialogWindowViewModel(heading, message, this, _buttonViewModelFactory);
            dialog.DataContext = dialogWindowViewModel;
            var mainWindow = _mainWindowContainer.MainWindowInstance!;
            await dialog.ShowDialog(mainWindow);
        }); 
    }

    public void CloseLoadingPromptDialog()
    {
        Dispatcher.UIThread.Post(() =>
        {
            // Posted rather than invoked, so the caller does not wait for the close; clearing the
            // field afterwards makes a repeated call a no-op.
            dialog?.Close();
            dialog = null;
        });
    }
}

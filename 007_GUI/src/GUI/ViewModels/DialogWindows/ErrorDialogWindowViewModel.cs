/*
 * Backs an error dialog showing a title and a message. Its only button runs
 * CloseLoadingPromptDialog on the supplied error dialog service.
 */
using IdsInfrastructure.Services.Windows;

namespace GUI.ViewModels.DialogWindows;

public class ErrorDialogWindowViewModel : IErrorDialogWindowViewModel
{
    public ErrorDialogWindowViewModel(string title, string message, IErrorDialogWindowService errorDialogWindowService, IButtonViewModelFactory buttonViewModelFactory)
    {
        Title = title;
        Message = message;
        CloseButtonViewModel =
            buttonViewModelFactory.CreateTextButton(
                ReactiveUI.ReactiveCommand.Create(() => errorDialogWindowService.CloseLoadingPromptDialog()), "Ok");
    }

    public string Title { get; private set; }

    public string Message { get; private set; }   

    public IButtonViewModel CloseButtonViewModel { get; }
}

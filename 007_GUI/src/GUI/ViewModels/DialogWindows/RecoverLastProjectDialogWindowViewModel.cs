/*
 * Backs the dialog that offers to reopen a recovered project. It exposes the project's name and
 * two text buttons whose commands close the given prompt with a flag.
 */
using GUI.Services.UserInputPrompts;
using ReactiveUI;
using System.Windows.Input;

namespace GUI.ViewModels.DialogWindows;

public class RecoverLastProjectDialogWindowViewModel : IRecoverLastProjectDialogWindowViewModel
{
    public string RecoveredProjectName { get; set; }
    public IButtonViewModel ConfirmRecoveryButtonViewModel { get; set; }
    public IButtonViewModel DiscardRecoveredProjectButtonViewModel { get; set; }
    
    public RecoverLastProjectDialogWindowViewModel(IButtonViewModelFactory buttonViewModelFactory, RecoverLastProjectPrompt recoverLastProjectPrompt, string recoveredProjectName)
    {
        // Opening the project closes the prompt with false and discarding closes it with true, so
        // true passed to Close marks the discard choice.
        ICommand confirmRecoveryCommand =
            ReactiveCommand.Create(() => { recoverLastProjectPrompt.Close(false); });
        
        ICommand discardRecoveredProjectCommand =
            ReactiveCommand.Create(() => { recoverLastProjectPrompt.Close(true); });

        DiscardRecoveredProjectButtonViewModel =
            buttonViewModelFactory.CreateTextButton(discardRecoveredProjectCommand, "Discard Changes");

        ConfirmRecoveryButtonViewModel =
            buttonViewModelFactory.CreateTextButton(confirmRecoveryCommand, "Open Project");

        RecoveredProjectName = recoveredProjectName;
    }
}

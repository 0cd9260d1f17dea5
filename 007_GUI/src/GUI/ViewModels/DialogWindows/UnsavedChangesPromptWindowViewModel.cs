using System;
using System.Windows.Input;
using GUI.Services.UserInputPrompts;
using ReactiveUI;

namespace GUI.ViewModels.DialogWindows;

public class UnsavedChangesPromptWindowViewModel : IUnsavedChangesPromptWindowViewModel
{
    public UnsavedChangesPromptWindowViewModel(IButtonViewModelFactory buttonViewModelFactory, UserUnsavedChangesPrompt promptWindowViewModel, DateTime lastSavedAt)
    {
        ICommand dontSaveCommand = ReactiveCommand.Create(() => promptWindowViewModel.Close(false));
        ICommand saveCommand = ReactiveCommand.Create(() => promptWindowViewModel.Close(true));
        ICommand dismissCommand = ReactiveCommand.Create(promptWindowViewModel.Dismiss);

        DontSaveButtonViewModel = buttonViewModelFactory.CreateTextButton(saveCommand, "Discard");

        SaveButtonViewModel = buttonViewModelFactory.CreateTextButton(dontSaveCommand, "Save");

        CloseButtonViewModel = new ButtonViewModel(dismissCommand, null, "✕", "Close");

        LastSavedAt = lastSavedAt.ToString("dd/MM/yyyy HH:mm");
    }

    public string LastSavedAt { get; }
    public IButtonViewModel DontSaveButtonViewModel { get; }
    public IButtonViewModel SaveButtonViewModel { get; }
    public IButtonViewModel CloseButtonViewModel { get; }
}

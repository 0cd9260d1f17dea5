/*
 * Backs the unsaved-changes prompt and shows the last save time as text. Save closes the prompt
 * with false, Discard closes it with true, and the ✕ button calls Dismiss.
 */
using System;
using System.Windows.Input;
using GUI.Services.UserInputPrompts;
using ReactiveUI;

namespace GUI.ViewModels.DialogWindows;

public class UnsavedChangesPromptWindowViewModel : IUnsavedChangesPromptWindowViewModel
{
    public UnsavedChangesPromptWindowViewModel(IButtonViewModelFactory buttonViewModelFactory, UserUnsavedChangesPrompt unsavedChangesPrompt, DateTime lastSavedAt)
    {
        ICommand saveCommand = ReactiveCommand.Create(() => unsavedChangesPrompt.Close(false));
        ICommand dontSaveCommand = ReactiveCommand.Create(() => unsavedChangesPrompt.Close(true));
        ICommand dismissCommand = ReactiveCommand.Create(unsavedChangesPrompt.Dismiss);

        DontSaveButtonViewModel = buttonViewModelFactory.CreateTextButton(dontSaveCommand, "Discard");

        SaveButtonViewModel = buttonViewModelFactory.CreateTextButton(saveCommand, "Save");

        CloseButtonViewModel = new ButtonViewModel(dismissCommand, null, "✕", "Close");

        // Formats as day/month/year with a 24-hour clock. The slashes become the current culture's
        // date separator.
        LastSavedAt = lastSavedAt.ToString("dd/MM/yyyy HH:mm");
    }

    public string LastSavedAt { get; }
    public IButtonViewModel DontSaveButtonViewModel { get; }
    public IButtonViewModel SaveButtonViewModel { get; }
    public IButtonViewModel CloseButtonViewModel { get; }
}

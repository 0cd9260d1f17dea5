/*
 * Holds the prompt offering to convert a recording archive file. Its Convert button closes the
 * prompt with false, and its cancel button is built by the factory for the same prompt. The
 * apply-to-remaining checkbox is shown only when the caller offers it, and its value is kept here
 * as a notifying property.
 */
using System.ComponentModel;
using Avalonia.Media;
using GUI.Services.UserInputPrompts;
using ReactiveUI;
using System.Windows.Input;
using System;
using WellaRia.Entities.Measurements;

namespace GUI.ViewModels.DialogWindows;

public class ConvertArchiveDialogWindowViewModel : IConvertArchiveDialogWindowViewModel
{
    private bool _applyToRemainingArchives;

    public ConvertArchiveDialogWindowViewModel(
        IButtonViewModelFactory buttonViewModelFactory,
        IDialogWindowPrompt dialogWindowPrompt,
        string archiveFileName,
        bool offerToApplyToRemainingArchives)
    {
        // When false, the checkbox is hidden and ApplyToRemainingArchives keeps its default false
        // unless set in code.
        ShowApplyToRemainingOption = offerToApplyToRemainingArchives;
        TitleText = "Convert Recording File";
        BodyText =
            $"\"{archiveFileName}\" can be converted to speed up future imports. The recording data stays the same.\n\nWould you like to convert it now?";

        // ReSharper disable once AssignNullToNotNullAttribute
        ICommand convertCommand = ReactiveCommand.Create(() => { dialogWindowPrompt.Close(false); });

        ActionButtonViewModel = buttonViewModelFactory.CreateTextButton(convertCommand, "Convert");
        CancelButtonViewModel = buttonViewModelFactory.CreateDialogWindowCancelButton(dialogWindowPrompt);
    }

    public string TitleText { get; }
    public string BodyText { get; }
    public bool ShowApplyToRemainingOption { get; }

    public bool ApplyToRemainingArchives
    {
        get => _applyToRemainingArchives;
        set
        {
            // Returning on an unchanged value stops PropertyChanged from firing when a binding
            // writes back the same value, so each notification means a real change.
            if (_applyToRemainingArchives == value) return;
            _applyToRemainingArchives = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ApplyToRemainingArchives)));
        }
    }

    public IButtonViewModel ActionButtonViewModel { get; }
    public IButtonViewModel CancelButtonViewModel { get; }
    public event PropertyChangedEventHandler PropertyChanged;
}

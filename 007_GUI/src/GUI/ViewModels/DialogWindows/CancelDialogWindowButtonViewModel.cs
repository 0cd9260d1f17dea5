/*
 * Supplies a fixed Cancel button that is always enabled and visible; its command closes the dialog
 * prompt with true, the opposite of the false passed by the confirm buttons.
 */
using System.ComponentModel;
using Avalonia.Media;
using GUI.Services.UserInputPrompts;
using ReactiveUI;
using System.Windows.Input;

namespace GUI.ViewModels.DialogWindows;

public class CancelDialogWindowButtonViewModel : IButtonViewModel
{
    private readonly IDialogWindowPrompt _dialogWindowPrompt;

    public CancelDialogWindowButtonViewModel(IDialogWindowPrompt dialogWindowPrompt)
    {
        _dialogWindowPrompt = dialogWindowPrompt;
        Text = "Cancel";
        IsEnabled = true;
        IsVisible = true;
    }

    // ReSharper disable once AssignNullToNotNullAttribute
    public ICommand Command => ReactiveCommand.Create(() => { _dialogWindowPrompt.Close(true); });
    /// <summary>
    /// Never assigned, so it stays null and the button shows only its text.
    /// </summary>
    public IImage? Image { get; }
    public string Text { get; }
    public string ToolTip => null;
    public bool IsEnabled { get; }
    public bool IsVisible { get; }
    public event PropertyChangedEventHandler PropertyChanged;
}

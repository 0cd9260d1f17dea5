/*
 * Provides a one-shot Cancel button for a loading operation: the first press disables it and runs
 * the supplied cancel action, and later presses do nothing.
 */
using System.ComponentModel;
using Avalonia.Media;
using ReactiveUI.Avalonia;
using GUI.Services.UserInputPrompts;
using ReactiveUI;
using System.Windows.Input;
using System;

namespace GUI.ViewModels.DialogWindows;

public class CancelLoadingButtonViewModel : IButtonViewModel
{
    private bool _pressed;

    public CancelLoadingButtonViewModel(Action cancel)
    {
        Command = ReactiveCommand.Create(() =>
        {
            if (_pressed) return;

            // The flag is set and IsEnabled announced before cancel runs, so a second invocation
            // that arrives during or after the callback returns early instead of cancelling twice.
            _pressed = true;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsEnabled)));
            cancel();
        });
    }

    // ReSharper disable once AssignNullToNotNullAttribute
    public ICommand Command { get; }
    public IImage? Image => null;
    public string Text => "Cancel";
    public string ToolTip => null;
    public bool IsEnabled => !_pressed;
    public bool IsVisible => true;
    public event PropertyChangedEventHandler PropertyChanged;
}

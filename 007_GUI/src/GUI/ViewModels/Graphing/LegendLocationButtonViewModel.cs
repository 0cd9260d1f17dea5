/*
 * Represents one legend position button. Its command raises LegendLocationButtonPressed with the
 * position fixed at construction, and an owner sets IsSelected from outside to mark which button
 * is highlighted.
 */
using System.Windows.Input;
using Avalonia.Media;
using WellaRia.Other.Widgets;
using ReactiveUI;

namespace GUI.ViewModels.Graphing;
using System.ComponentModel;
using System;

public class LegendLocationButtonViewModel : ILegendLocationButtonViewModel
{
    public event EventHandler<LegendPosition>? LegendLocationButtonPressed;
    public string ToolTip { get; }

    protected bool _isSelected;
    public event PropertyChangedEventHandler? PropertyChanged;

    public ICommand? Command { get; }

    public IImage? Image { get; }

    public virtual string Text { get; }

    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            // PropertyChanged is raised on every assignment, even when the value has not changed.
            _isSelected = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
        }
    }

    private LegendPosition TargetPosition { get; }
    public bool IsEnabled { get; } = true;
    public bool IsVisible { get; } = true;

    public LegendLocationButtonViewModel(LegendPosition targetPosition, string location)
    {
        TargetPosition = targetPosition;
        Text = location;
        // The command passes the button itself as the sender, which LegendLocationViewModel uses
        // to find out which button to mark as selected.
        Command = ReactiveCommand.Create(() =>
        {
            LegendLocationButtonPressed.Invoke(this, TargetPosition);
        });
    }
}

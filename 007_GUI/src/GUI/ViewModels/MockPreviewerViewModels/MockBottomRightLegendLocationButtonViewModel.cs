/*
 * Supplies a fixed legend location button labelled "Bot Right". It is always enabled and visible,
 * has a null image and tooltip, and its command does nothing.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Avalonia.Media;
using GUI.ViewModels.Graphing;
using WellaRia.Other.Widgets;
using ReactiveUI;

namespace GUI.ViewModels.MockPreviewerViewModels;

public class MockBottomRightLegendLocationButtonViewModel : ILegendLocationButtonViewModel
{
    public ICommand Command { get; } = ReactiveCommand.Create(() => { });
    public string Text { get; } = "Bot Right";
    public IImage Image { get; }
    public string ToolTip { get; }
    public bool IsEnabled { get; } = true;
    public bool IsVisible { get; } = true;
    /// <summary>
    /// This is the only settable member, and setting it raises no PropertyChanged.
    /// </summary>
    public bool IsSelected { get; set; }
    public event EventHandler<LegendPosition>? LegendLocationButtonPressed;
    public event PropertyChangedEventHandler? PropertyChanged;
}

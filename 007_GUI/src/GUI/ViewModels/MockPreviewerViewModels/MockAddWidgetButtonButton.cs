/*
 * Supplies a fixed add button that fits the widget item button interface. Its label and tooltip
 * are constant, it is always enabled and visible, and its command does nothing when run.
 */
using System.ComponentModel;
using Avalonia.Media;
using GUI.ViewModels.ProjectItems;
using ReactiveUI;

namespace GUI.ViewModels.MockPreviewerViewModels;

public class MockAddWidgetButtonButton : IDisplayItemInWidgetButtonViewModel
{
    public System.Windows.Input.ICommand Command { get; } = ReactiveCommand.Create(() => { });
    public string Text { get; } = "Add";
    public string ToolTip { get; } = "Add item to widget";
    public IImage Image { get; }
    public bool IsEnabled { get; } = true;
    public bool IsVisible { get; } = true;
    public bool CanAdd { get; }
    public event PropertyChangedEventHandler? PropertyChanged;
    public void Dispose()
    {
        
    }
}

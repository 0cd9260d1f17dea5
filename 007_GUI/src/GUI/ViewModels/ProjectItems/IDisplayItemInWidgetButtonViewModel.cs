/*
 * Button that shows a project item in a widget; CanAdd, IsEnabled and IsVisible control its state,
 * and PropertyChanged and Dispose are redeclared with new over the inherited members.
 */
using System;
using System.Windows.Input;
using Avalonia.Media;
using System.ComponentModel;

namespace GUI.ViewModels.ProjectItems;
public interface IDisplayItemInWidgetButtonViewModel : IDisposable, IButtonViewModel, INotifyPropertyChanged
{
    public ICommand? Command { get; }
    public IImage? Image { get; }
    public string Text { get; }
    public bool IsEnabled { get; }
    public bool CanAdd { get; }
    public bool IsVisible { get; }

    public new event PropertyChangedEventHandler? PropertyChanged;
    public new void Dispose();
}

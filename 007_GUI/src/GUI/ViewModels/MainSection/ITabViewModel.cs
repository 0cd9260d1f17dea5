/*
 * One tab in the main area: its label, optional icon, summary lines and optional widget, plus
 * commands to select and close it. It must be disposed.
 */
using System;
using System.Collections.Generic;
using Avalonia.Media;
using System.ComponentModel;
using System.Windows.Input;

namespace GUI.ViewModels.MainSection;
public interface ITabViewModel : INotifyPropertyChanged, IDisposable
{
    public string TabText { get; }
    public IImage? TabIcon { get; }
    public IEnumerable<string> TabSummaryItems { get; }
    public IWidgetViewModel? WidgetViewModel { get; }
    public ICommand SelectTabCommand { get; }
    public IButtonViewModel CloseTabButton { get; }

}

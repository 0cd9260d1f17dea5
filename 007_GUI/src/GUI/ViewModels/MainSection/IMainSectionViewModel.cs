/*
 * Holds the open tabs as a read-only observable collection, plus the current tab, which the view
 * can set.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Avalonia.Media;

namespace GUI.ViewModels.MainSection;

public interface IMainSectionViewModel : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;
    public ReadOnlyObservableCollection<ITabViewModel> CurrentTabs { get; }
    public ITabViewModel CurrentTab { get; set; }
}

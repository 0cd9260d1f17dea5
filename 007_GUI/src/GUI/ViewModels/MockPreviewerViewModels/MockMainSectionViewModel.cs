/*
 * A main-section model that exposes one MockTabViewModel through a read-only wrapper over a
 * private ObservableCollection.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using GUI.ViewModels.MainSection;
using ReactiveUI;

namespace GUI.ViewModels.MockPreviewerViewModels;

public class MockMainSectionViewModel : IMainSectionViewModel
{
    private readonly ObservableCollection<ITabViewModel> _tabs;
    private readonly ReadOnlyObservableCollection<ITabViewModel> _readOnlyTabs;
    
    public MockMainSectionViewModel()
    {
        _tabs = new ObservableCollection<ITabViewModel>
        {
            new MockTabViewModel()
        };
        
        // The wrapper is a live view: changes to _tabs show up in CurrentTabs, but callers cannot
        // add or remove items through it.
        _readOnlyTabs = new ReadOnlyObservableCollection<ITabViewModel>(_tabs);
    }
    
    /// <summary>
    /// This is a separate instance from the one in _tabs, so CurrentTab is not reference-equal to
    /// the listed tab.
    /// </summary>
    public ITabViewModel CurrentTab { get; set; } = new MockTabViewModel();
    public event PropertyChangedEventHandler? PropertyChanged;
    public ReadOnlyObservableCollection<ITabViewModel> CurrentTabs => _readOnlyTabs;
}

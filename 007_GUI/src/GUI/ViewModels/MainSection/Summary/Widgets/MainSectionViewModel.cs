/*
 * Mirrors the tab display service for the main section. It exposes the open tab view models and
 * keeps CurrentTab in step with the service's current tab. Setting CurrentTab, whether from the
 * view or from the service event, runs the new tab's select command.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using GUI.Services.Tabs;
using IdsInfrastructure.Services.Tabs;

namespace GUI.ViewModels.MainSection;

public class MainSectionViewModel : IMainSectionViewModel
{
    public event PropertyChangedEventHandler? PropertyChanged;
    public ReadOnlyObservableCollection<ITabViewModel> CurrentTabs => _tabService.OpenTabViewModels;

    public ITabViewModel? CurrentTab
    {
        get => _currentTabViewModel;
        set
        {
            // An early return on an unchanged value means re-assigning the current tab neither
            // runs the select command again nor raises PropertyChanged.
            if (_currentTabViewModel == value) return;
            _currentTabViewModel = value;
            // A null tab clears the selection without running any command.
            _currentTabViewModel?.SelectTabCommand.Execute(null);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CurrentTab)));
        }
    }

    public MainSectionViewModel(ITabDisplayService tabService)
    {
        _tabService = tabService;
        _tabService.CurrentTabChanged += _currentTabChangedEventHandler;
    }
    
    private void _currentTabChangedEventHandler(object? sender,  TabHandle? tabHandle)
    {
        // A null handle means no tab is current, which clears CurrentTab.
        if (tabHandle.HasValue)
        {
            CurrentTab = _tabService.GetTabViewModel(tabHandle.Value);
        }
        else
        {
            CurrentTab = null;
        }
    }
    
    private ITabDisplayService _tabService;
    private ITabViewModel? _currentTabViewModel;
}

/*
 * Tracks the open tabs and which one is current, handing out tab handles and passing storage and
 * lookup to the tab container. Adding a tab makes it current. Removing the current tab moves the
 * selection to the earliest-added tab still open. Opening a project closes every tab.
 * CurrentTabChanged fires on every assignment of CurrentTab.
 */
using System.Collections.ObjectModel;
using WellaRia.DomainEvents.Projects;
using Domain.Services.DomainEvents;
using GUI.ViewModels.MainSection;
using WellaRia.Services;
using IdsInfrastructure.Services.Tabs;

namespace GUI.Services.Tabs;

public class TabDisplayService : ITabDisplayService, IDomainEventSubscriber<ProjectOpenedEvent>
{
    private readonly ITabContainer _tabContainer;

    /// <summary>
    /// Counts up from 0 and is never reset, so handles stay unique even after RemoveAllTabs.
    /// </summary>
    private int _nextTabId;
    private TabHandle? _currentTab;

    /// <summary>
    /// Kept in the order tabs were added, which decides the fallback when the current tab closes.
    /// </summary>
    private List<TabHandle> _openTabHandles = [];

    public event EventHandler<TabHandle?>? CurrentTabChanged;

    public TabDisplayService(ITabContainer tabContainer, IDomainEventPublisher domainEventPublisher)
    {
        _tabContainer = tabContainer;
        domainEventPublisher.Subscribe(this);
    }

    public TabHandle? CurrentTab
    {
        get => _currentTab;
        set
        {
            _currentTab = value;
            // Raised even when the value is unchanged; ReloadCurrentTab depends on this kind of
            // repeat notification.
            CurrentTabChanged?.Invoke(this, value);
        }
    }

    public ReadOnlyObservableCollection<ITabViewModel> OpenTabViewModels => _tabContainer.OpenTabViewModels;

    public TabHandle GenerateHandle()
    {
        return new TabHandle(_nextTabId++);
    }

    public ITabContext GetTabContext(TabHandle tabHandle)
    {
        return _tabContainer.ResolveTabContext(tabHandle);
    }

    public ITabViewModel GetTabViewModel(TabHandle tabHandle)
    {
        return _tabContainer.ResolveTabViewModel(tabHandle);
    }

    public void AddTab(TabHandle tabHandle, ITabContext tabContext, ITabViewModel tabViewModel)
    {
        _tabContainer.AddTab(tabContext, tabViewModel, tabHandle);
        _openTabHandles.Add(tabHandle);
        CurrentTab = tabHandle;
    }

    public void RemoveTab(TabHandle tabHandle)
    {
        _tabContainer.RemoveTab(tabHandle);
        _openTabHandles.Remove(tabHandle);

        if (CurrentTab == tabHandle)
            CurrentTab = _openTabHandles.Count != 0 ? _openTabHandles.FirstOrDefault() : null;
    }

    public void RemoveAllTabs()
    {
        _openTabHandles.Clear();
        _tabContainer.RemoveAllTabs();
        CurrentTab = null;
    }

    public void HandleEvent(ProjectOpenedEvent domainEvent)
    {
        RemoveAllTabs();
    }

    public bool IsTabOpen(TabHandle tabHandle)
    {
        return _openTabHandles.Contains(tabHandle);
    }

    public void ReloadCurrentTab()
    {
        // Re-sends the current handle without changing it, so listeners refresh their view.
        CurrentTabChanged?.Invoke(this, _currentTab);
    }
}

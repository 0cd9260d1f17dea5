/*
 * Holds a tab context and a tab view model for each tab handle, plus an ordered observable list of
 * the view models for binding. Adding, removing and looking up all run under one lock, which keeps
 * the two dictionaries and the list in step. Removal disposes both objects it drops.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using IdsInfrastructure.Services.Tabs;
using GUI.ViewModels.MainSection;


namespace GUI.Services.Tabs
{
    /// <summary>
    /// Stores tab contexts and tab view models in a container.
    /// (IDS/KS-9: Tab switching.)
    /// </summary>
    public class TabContainer : ITabContainer
    {
        private ObservableCollection<ITabViewModel> _openTabViewModels;

        private object _lock = new object();
        private Dictionary<TabHandle, ITabContext> _tabContexts = new Dictionary<TabHandle, ITabContext>();
        private Dictionary<TabHandle, ITabViewModel> _tabViewModels = new Dictionary<TabHandle, ITabViewModel>();

        public TabContainer()
        {
            _openTabViewModels = new();

            // The read-only wrapper reflects every change to the private list while keeping
            // callers from editing it.
            OpenTabViewModels = new ReadOnlyObservableCollection<ITabViewModel>(_openTabViewModels);
        }
        public ReadOnlyObservableCollection<ITabViewModel> OpenTabViewModels { get; }

        public void AddTab(ITabContext tabContext, ITabViewModel tabViewModel, TabHandle tabHandle)
        {
            lock (_lock)
            {
                // Dictionary.Add throws on a handle that is already present, so a handle can be
                // added only once until it is removed.
                _tabContexts.Add(tabHandle, tabContext);
                _tabViewModels.Add(tabHandle, tabViewModel);
                _openTabViewModels.Add(tabViewModel);
            }
        }

        public void RemoveTab(TabHandle tabHandle)
        {
            lock (_lock)
            {
                // An unknown handle throws KeyNotFoundException here, before anything is disposed
                // or removed.
                ITabViewModel viewModel = _tabViewModels[tabHandle];
                _tabViewModels.Remove(tabHandle);
                viewModel.Dispose();

                _tabContexts[tabHandle].Dispose();
                _tabContexts.Remove(tabHandle);

                _openTabViewModels.Remove(viewModel);
            }
        }

        public void RemoveAllTabs()
        {
            lock (_lock)
            {
                // Every stored view model and context is disposed before the collections are
                // emptied.
                foreach (var viewModel in _tabViewModels.Values)
                {
                    viewModel.Dispose();
                }

                foreach (var tabContext in _tabContexts.Values)
                {
                    tabContext.Dispose();
                }

                _tabContexts.Clear();
                _tabViewModels.Clear();
                _openTabViewModels.Clear();
            }
        }

        public ITabContext ResolveTabContext(TabHandle tabHandle)
        {
            lock (_lock)
            {
                // Throws KeyNotFoundException for a handle that was never added or has already
                // been removed.
                return _tabContexts[tabHandle];
            }
        }

        public ITabViewModel ResolveTabViewModel(TabHandle tabHandle)
        {
            lock (_lock)
            {
                return _tabViewModels[tabHandle];
            }
        }
    }
}

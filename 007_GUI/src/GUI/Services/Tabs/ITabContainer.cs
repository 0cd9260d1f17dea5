using GUI.ViewModels.MainSection;
using IdsInfrastructure.Services.Tabs;
using System.Collections.ObjectModel;

namespace GUI.Services.Tabs;

/// <summary>
/// Service for managing a collection of tabs and there context/viewmodel
/// </summary>
public interface ITabContainer
{
    /// <summary>
    /// Gets the (read only) collection of currently opened tabs of information to be displayed to the user
    /// </summary>
    public ReadOnlyObservableCollection<ITabViewModel> OpenTabViewModels { get; }

    /// <summary>
    /// Removes the tab specified by the given tab handle
    /// </summary>
    /// <param name="tabHandle">The handle of the tab to close and remove</param>
    public void RemoveTab(TabHandle tabHandle);
    
    /// <summary>
    /// Adds a tab to the collection of tabContexts
    /// </summary>
    /// <param name="tabContext">The tabContext representing all the information needed to construct the Tab</param>
    /// <param name="tabViewModel">The viewModel with the required information to be displayed in the Tab View</param>
    /// <param name="tabHandle">The unique Identifier for the tab being opened</param>
    public void AddTab(ITabContext tabContext, ITabViewModel tabViewModel, TabHandle tabHandle);

    /// <summary>
    /// Gets the tab context for the tab specified by the given handle
    /// </summary>
    /// <param name="tabHandle">The Handle of the tab being resolved</param>
    /// <returns>The TabContext required to create the given tab</returns>
    public ITabContext ResolveTabContext(TabHandle tabHandle);
    
    /// <summary>
    /// Gets the tab ViewModel for the tab specified by the given handle
    /// </summary>
    /// <param name="tabHandle">The Handle of the tab being resolved</param>
    /// <returns>The ViewModel required to display the given tab</returns>
    public ITabViewModel ResolveTabViewModel(TabHandle tabHandle);

    /// <summary>
    /// Removes all currently open tabs.
    /// </summary>
    void RemoveAllTabs();
}

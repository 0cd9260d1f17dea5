using GUI.ViewModels.MainSection;
using IdsInfrastructure.Services.Tabs;
using System.Collections.ObjectModel;

namespace GUI.Services.Tabs;

/// <summary>
/// Service for Displaying Tabs to the user
/// </summary>
public interface ITabDisplayService : ITabService
{
    /// <summary>
    /// Opens a Tab, by adding the given tabHandle, tabContext and TabViewModel to the collection of opened tabs.
    /// </summary>
    /// <param name="tabHandle">The Handle of the tab to be added</param>
    /// <param name="tabContext">The tabContext required to create the tab view</param>
    /// <param name="tabViewModel">The tab ViewModel required to create the tab view</param>
    void AddTab(TabHandle tabHandle, ITabContext tabContext, ITabViewModel tabViewModel);

    /// <summary>
    /// Reloads the currently open tab.
    /// <para>
    /// Behaviour depends on the specific Viewmodel
    ///</para>
    /// <para>For example, reloading the plot will update the data visible in the plot according to the currently selected filters etc... </para>
    /// <remarks>
    /// If no tab is open, this method will do nothing
    /// </remarks>
    /// </summary>
    void ReloadCurrentTab();

    /// <summary>
    /// Determines whether the given tab is already open
    /// </summary>
    /// <param name="tabHandle">The Handle of the tab in question</param>
    /// <returns>A boolean for whether the tab is open or not</returns>
    bool IsTabOpen(TabHandle tabHandle);

    /// <summary>
    /// Gets the instance of the given viewmodel created for the specific tab, the viewmodel persists until the tab is closed.
    /// </summary>
    /// <param name="tabHandle">The Handle that identifies the tab in question</param>
    /// <returns>The viewmodel with the required methods and properties for the designated tab. Will be null if the viewmodel does not exist (i.e. tab not open)</returns>
    ITabViewModel GetTabViewModel(TabHandle tabHandle);
    
    /// <summary>
    /// Collection of open tabs
    /// </summary>
    ReadOnlyObservableCollection<ITabViewModel> OpenTabViewModels { get; }
}

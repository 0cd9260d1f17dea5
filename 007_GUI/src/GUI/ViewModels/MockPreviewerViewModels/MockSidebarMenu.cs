/*
 * A sidebar menu with a version string and two items, dashboard then settings. Assigning
 * SelectedMenuItem marks only the matching item as selected.
 */
using System.Collections.Generic;

namespace GUI.ViewModels.MockPreviewerViewModels;

public class MockSidebarMenu : IMenuSidebarViewModel
{
    public string VersionString { get; } = "2.6.347";
    public MockSidebarMenu()
    {
        // Property initializers run before the constructor body, so DashboardMenuItem and
        // SettingsMenuItem already hold their buttons here even though they are declared further
        // down.
        MenuItems = new List<ISidebarMenuItem>
        {
            DashboardMenuItem,
            SettingsMenuItem,
        };
    }
    private ISidebarMenuItem DashboardMenuItem { get; } = new MockDashboardButton();
    private ISidebarMenuItem SettingsMenuItem { get; } = new MockSettingsButton();

    private ISidebarMenuItem? _selectedMenuItem;

    public List<ISidebarMenuItem> MenuItems { get; }
    public ISidebarMenuItem? SelectedMenuItem
    {
        get => _selectedMenuItem;
        // Matching uses reference equality. Assigning null, or an item that is not in MenuItems,
        // sets every item's IsSelected to false.
        set
        {
            _selectedMenuItem = value;
            foreach (var item in MenuItems)
            {
                if (item != _selectedMenuItem)
                {
                    item.IsSelected = false;
                }
                else
                {
                    item.IsSelected = true;
                }
            }
        }
    }
}

/*
 * Builds the sidebar's fixed list of two items, dashboard then settings, and a version label from
 * the injected versioning service. Setting SelectedMenuItem stores the new item and then sets
 * IsSelected on every item, true only for the new selection, so each item's icon follows the
 * selection.
 */
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using GUI.Services;
using System;
using System.Collections.Generic;

namespace GUI.ViewModels
{
    public class MenuSidebarViewModel : IMenuSidebarViewModel
    {
        private ISidebarMenuItem? _selectedMenuItem;

        private ISidebarMenuItem DashboardMenuItem { get; } = new DashboardMenuItem();
        private ISidebarMenuItem SettingsMenuItem {  get; } = new SettingsMenuItem();

        public MenuSidebarViewModel(IExecutableVersioningInformationService versioningInformationService)
        {
            // The label is the text "Version " followed by the service's Version value.
            VersionString = $"Version {versioningInformationService.Version}";

            MenuItems = new List<ISidebarMenuItem> 
                    { DashboardMenuItem,
                    SettingsMenuItem};
        }

        public List<ISidebarMenuItem> MenuItems { get; }
        public string VersionString { get; }

        public ISidebarMenuItem? SelectedMenuItem
        {
            get => _selectedMenuItem;
            // There is no comparison with the old selection, so reassigning the same item still
            // resets every item and reloads its icon.
            set
            {
                _selectedMenuItem = value;

                // Update all menu items' isSelected props appropriately
                foreach (var menuItem in MenuItems)
                {
                    // This is a reference comparison, so a null or unlisted selection deselects
                    // every item.
                    if(menuItem != _selectedMenuItem)
                    {
                        menuItem.IsSelected = false;
                    } else
                    {
                        menuItem.IsSelected = true;
                    }
                }
            }
        }
        
    }
}

using System.Collections.Generic;

namespace GUI.ViewModels;

/// <summary>
/// Viewmodel representing the control of the View for the menu sidebar of the main window of the application
/// </summary>
public interface IMenuSidebarViewModel
{
    /// <summary>
    /// Gets a list of <see cref="ISidebarMenuItem"/> for every item on the menu sidebar
    /// </summary>
    List<ISidebarMenuItem> MenuItems { get; }

    /// <summary>
    /// Gets/Sets the currently selected menu item
    /// </summary>
    ISidebarMenuItem SelectedMenuItem { get; set; }

    /// <summary>
    /// Gets a version string for the application, should there be one
    /// </summary>
    string VersionString { get; }
}

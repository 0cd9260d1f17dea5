using System.ComponentModel;
using Avalonia.Media;

namespace GUI.ViewModels;

/// <summary>
/// Interface for defining a menu item in the menu sidebar
/// </summary>
public interface ISidebarMenuItem : INotifyPropertyChanged
{
    /// <summary>
    /// Gets/Sets the title of this menu item
    /// </summary>
    string Title { get; set; }
    
    /// <summary>
    /// Gets/Sets the icon of this menu item
    /// </summary>
    IImage Icon { get; set; }
    
    /// <summary>
    /// Gets/Sets whether the item is selected or not
    /// </summary>
    bool IsSelected { get; set; }
}

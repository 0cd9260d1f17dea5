using System.ComponentModel;
using System.Windows.Input;
using Avalonia.Media;

namespace GUI.ViewModels;

/// <summary>
/// Interface for button view models
/// </summary>
public interface IButtonViewModel : INotifyPropertyChanged
{
    /// <summary>
    /// The command to commit when invoked.
    /// </summary>
    ICommand Command { get; }

    /// <summary>
    /// Icon image on the button
    /// </summary>
    IImage Image { get; }

    /// <summary>
    /// Text on the button
    /// </summary>
    string Text { get; }

    /// <summary>
    /// On hover text description of button
    /// </summary>
    string ToolTip { get; }

    /// <summary>
    /// Raised when a property changes
    /// </summary>
    new event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Whether the button can be pressed
    /// </summary>
    bool IsEnabled { get; }

    /// <summary>
    /// Whether the button is shown
    /// </summary>
    bool IsVisible { get; }
}

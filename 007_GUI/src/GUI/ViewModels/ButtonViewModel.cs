using GUI.ViewModels.DialogWindows;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Measurements.Calibration.Validation;
using System.ComponentModel;
using System.Windows.Input;

namespace GUI.ViewModels {
    /// <summary>
    /// Holds the view data for a single button on the UI.
    /// </summary>
    public class ButtonViewModel : IButtonViewModel, INotifyPropertyChanged {

        /// <summary>
        /// Gets the command to execute when the button is clicked.
        /// </summary>
        public ICommand? Command { get; }

        /// <summary>
        /// Gets the image to display on the button, if any.
        /// </summary>
        /// <remarks>When provided, overrides the text displayed on the button.</remarks>
        public Avalonia.Media.IImage? Image { get; }

        /// <summary>
        /// Gets the text to display on the button, if no image is provided.
        /// </summary>
        public string? Text { get; }

        /// <summary>
        /// Gets the tooltip text displayed when hovering over the button.
        /// </summary>
        public string? ToolTip { get; }

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Gets a value indicating whether the button should be enabled.
        /// </summary>
        public bool IsEnabled { get; } = true;

        /// <summary>
        /// Gets a value indicating whether the button should be visible.
        /// </summary>
        public bool IsVisible { get; } = true;


        /// <summary>
        /// All properties are fixed at construction. IsEnabled and IsVisible always stay true, and
        /// nothing in this class raises PropertyChanged. A button whose state must change needs
        /// another IButtonViewModel implementation.
        /// </summary>
        public ButtonViewModel(
            ICommand command,
            Avalonia.Media.IImage? image,
            string? text,
            string? tooltip) {
            Command = command;
            Image = image;
            Text = text;
            ToolTip = tooltip;
        }
    }
}

/*
 * A button model with the text Button, no image or tooltip, enabled and visible, and a command
 * that runs an empty action. All of its properties are get-only.
 */
using System.Windows.Input;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using ReactiveUI;

namespace GUI.ViewModels.MockPreviewerViewModels
{
    public class MockTextOnlyButton : IButtonViewModel
    {
        public ICommand Command { get; } = ReactiveCommand.Create(() => { });
        public IImage? Image { get; }
        public string? Text { get; } = "Button";
        public string? ToolTip { get; }
        public bool IsEnabled { get; } = true;
        public bool IsVisible { get; } = true;
        public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;
    }
}

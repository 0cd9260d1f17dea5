using Avalonia.Controls;

namespace GUI;

/// <summary>
/// Two-option switch bound to an <see cref="GUI.ViewModels.ISliderButtonViewModel"/>.
/// </summary>
public partial class SliderButton : UserControl
{
    public SliderButton()
    {
        InitializeComponent();
    }
}

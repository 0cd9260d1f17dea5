/*
 * Templated control exposing a ribbon dropdown button view model through a nullable styled
 * ViewModel property for its template to bind to.
 */
using Avalonia;
using Avalonia.Controls.Primitives;
using GUI.ViewModels.ProjectItemActionButtons;

namespace GUI;

public class RibbonDropdownButtonControl : TemplatedControl
{
    public static readonly StyledProperty<RibbonDropdownButtonViewModel?> ViewModelProperty =
        AvaloniaProperty.Register<RibbonDropdownButtonControl, RibbonDropdownButtonViewModel?>(nameof(ViewModel));

    public RibbonDropdownButtonViewModel? ViewModel
    {
        get => GetValue(ViewModelProperty);
        set => SetValue(ViewModelProperty, value);
    }
}

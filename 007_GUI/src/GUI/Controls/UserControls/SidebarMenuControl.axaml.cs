/*
 * A sidebar user control that exposes one bindable boolean, ButtonsVisible, and loads its markup
 * layout when constructed.
 */
using Avalonia;
using Avalonia.Controls;

namespace GUI;

public partial class SidebarMenuControl : UserControl
{

    /// <summary>
    /// Registered without a default, so ButtonsVisible starts false until it is set, styled or
    /// bound.
    /// </summary>
    public static readonly StyledProperty<bool> ButtonsVisibleProperty =
        AvaloniaProperty.Register<SidebarMenuControl, bool>(nameof(ButtonsVisible));

    public bool ButtonsVisible
    {
        get => GetValue(ButtonsVisibleProperty);
        set => SetValue(ButtonsVisibleProperty, value);
    }

    public SidebarMenuControl()
    {
        InitializeComponent();
    }
}

/*
 * Defines an attached ComboBox property that defaults to true; setting it to false adds a
 * tunnelling handler that marks each mouse-wheel event as handled, so wheel scrolling no longer
 * reaches the ComboBox.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;

namespace GUI.Styles.Custom_Attached_Properties;

public class ComboBoxScrollWheelBehaviour
{
    public static readonly AttachedProperty<bool> ScrollEntriesOnMouseWheelProperty =
        AvaloniaProperty.RegisterAttached<ComboBoxScrollWheelBehaviour, ComboBox, bool>
            ("ScrollEntriesOnMouseWheel", true);

    static ComboBoxScrollWheelBehaviour()
    {
        ScrollEntriesOnMouseWheelProperty.Changed.AddClassHandler<ComboBox>(_onScrollEntriesOnMouseWheelPropertyChanged);
    }

    public static void SetScrollEntriesOnMouseWheel(ComboBox obj, bool value) =>
        obj.SetValue(ScrollEntriesOnMouseWheelProperty, value);

    public static bool GetScrollEntriesOnMouseWheel(ComboBox obj) =>
        obj.GetValue(ScrollEntriesOnMouseWheelProperty);

    private static void _onScrollEntriesOnMouseWheelPropertyChanged(ComboBox comboBox,
        AvaloniaPropertyChangedEventArgs e)
    {
        if (!(bool) e.NewValue!)
        {
            // Tunnel routing lets this handler see the wheel event on its way down, before the
            // ComboBox's own bubbling handling runs.
            comboBox.AddHandler(InputElement.PointerWheelChangedEvent, _onPointerWheelChanged, RoutingStrategies.Tunnel);
        }
    }

    private static void _onPointerWheelChanged(object? sender, PointerWheelEventArgs e)
    {
        // Marking the event handled stops later handlers from acting on it.
        e.Handled = true;
    }
}

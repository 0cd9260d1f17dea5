/*
 * Starts a native window move when the left mouse button is pressed on an input element whose
 * DragsWindow property is true, or on any child whose press bubbles up to it. Changing the
 * property always removes the press handler first and re-adds it only when the new value is true,
 * so handlers never stack.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;

namespace GUI.Styles.Custom_Attached_Properties {
    /// <summary>
    /// Allows windows to be dragged with the mouse by clicking on this <see cref="InputElement"/>.
    /// </summary>
    public class WindowDragBehaviour {

        public static readonly AttachedProperty<bool> DragsWindowProperty =
            AvaloniaProperty.RegisterAttached<WindowDragBehaviour, InputElement, bool>("DragsWindow");


        public static void SetDragsWindow(InputElement element, bool value) =>
            element.SetValue(DragsWindowProperty, value);
        public static bool GetDragsWindow(InputElement element) =>
            element.GetValue(DragsWindowProperty);


        static WindowDragBehaviour() {
            DragsWindowProperty.Changed.AddClassHandler<InputElement>(_onDragsWindowPropertyChanged);
        }


        private static void _onDragsWindowPropertyChanged(
                InputElement element,
                AvaloniaPropertyChangedEventArgs e) {
            element.RemoveHandler(InputElement.PointerPressedEvent, _onPointerPressed);

            if(e.GetNewValue<bool>())
                element.AddHandler(InputElement.PointerPressedEvent, _onPointerPressed, RoutingStrategies.Direct | RoutingStrategies.Bubble);
        }

        private static void _onPointerPressed(object? sender, PointerPressedEventArgs e) {
            // Nothing happens when the element's top level is not a Window or when a button other
            // than the left is pressed; BeginMoveDrag hands the move over to the platform.
            if(sender is Visual v &&
                    TopLevel.GetTopLevel(v) is Window window &&
                    e.GetCurrentPoint(v).Properties.IsLeftButtonPressed)
                window.BeginMoveDrag(e);
        }
    }
}

/*
 * Marks double-tap events as handled on any input element whose HandleDoubleTap property is true,
 * so they stop there and do not reach ancestors such as window-drag behaviour. A property change
 * always removes the handler first and re-adds it only when the new value is true, so toggling the
 * property never stacks handlers or leaves a stale one behind.
 */
using Avalonia;
using Avalonia.Input;
using Avalonia.Interactivity;

namespace GUI.Styles.Custom_Attached_Properties {
    /// <summary>
    /// Used to consume double tap events on windows, so that they do not fall thru to window drag behaviours.
    /// See: https://github.com/AvaloniaUI/Avalonia/issues/11868
    /// </summary>
    public class DoubleTapBehaviour {

        public static readonly AttachedProperty<bool> HandleDoubleTapProperty =
            AvaloniaProperty.RegisterAttached<DoubleTapBehaviour, InputElement, bool>("HandleDoubleTap");


        public static void SetHandleDoubleTap(InputElement element, bool value) =>
            element.SetValue(HandleDoubleTapProperty, value);
        public static bool GetHandleDoubleTap(InputElement element) =>
            element.GetValue(HandleDoubleTapProperty);


        static DoubleTapBehaviour() {
            HandleDoubleTapProperty.Changed.AddClassHandler<InputElement>(_onHandleDoubleTapPropertyChanged);
        }


        private static void _onHandleDoubleTapPropertyChanged(
                InputElement element,
                AvaloniaPropertyChangedEventArgs e) {
            element.RemoveHandler(InputElement.DoubleTappedEvent, _onDoubleTapped);

            // Direct plus Bubble catches double taps raised on the element itself and those
            // bubbling up from its children.
            if(e.GetNewValue<bool>())
                element.AddHandler(InputElement.DoubleTappedEvent, _onDoubleTapped, RoutingStrategies.Direct | RoutingStrategies.Bubble);
        }

        private static void _onDoubleTapped(object? sender, TappedEventArgs e) {
            e.Handled = true;
        }
    }
}

/*
 * While a control with BlocksWindowKeys set is visible and attached to a visual tree, tunnelling
 * KeyDown and KeyUp handlers on its TopLevel mark every key event handled, so handlers that skip
 * handled events do not see those keys. The TopLevel that received the handlers is stored in a
 * private attached property, which lets _liftBlock remove them from that same object even after
 * the control has left the tree. Visibility changes, attachment and detachment switch the block on
 * and off. A change to the property itself unhooks every event and lifts any block before hooking
 * the events again when the new value is true.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;

namespace GUI.Styles.Custom_Attached_Properties {
    /// <summary>
    /// Prevents a modal <see cref="Control"/> from letting its keyboard events fall through to the window it belongs to.
    /// This avoids triggering shortcuts and other window-level logic while the modal is open.
    /// </summary>
    public class WindowKeyBlockBehaviour {

        public static readonly AttachedProperty<bool> BlocksWindowKeysProperty =
            AvaloniaProperty.RegisterAttached<WindowKeyBlockBehaviour, Control, bool>("BlocksWindowKeys");

        /// <summary>
        /// Holds the TopLevel that currently carries the swallow handlers; null means no block is
        /// active.
        /// </summary>
        private static readonly AttachedProperty<TopLevel?> _blockedTopLevelProperty =
            AvaloniaProperty.RegisterAttached<WindowKeyBlockBehaviour, Control, TopLevel?>("BlockedTopLevel", null);


        static WindowKeyBlockBehaviour() {
            BlocksWindowKeysProperty.Changed.AddClassHandler<Control>(_onBlocksWindowKeysChanged);
        }


        public static void SetBlocksWindowKeys(Control element, bool value) =>
            element.SetValue(BlocksWindowKeysProperty, value);
        public static bool GetBlocksWindowKeys(Control element) =>
            element.GetValue(BlocksWindowKeysProperty);


        private static void _onBlocksWindowKeysChanged(Control element, AvaloniaPropertyChangedEventArgs e) {
            // Unsubscribing and lifting first means repeated changes to the property never stack
            // subscriptions or leave handlers on an old window.
            element.PropertyChanged -= _onElementPropertyChanged;
            element.AttachedToVisualTree -= _onElementAttached;
            element.DetachedFromVisualTree -= _onElementDetached;
            _liftBlock(element);

            if(e.GetNewValue<bool>()) {
                // The element is made focusable so that the Focus call in _setBlock can move
                // keyboard focus to it.
                element.Focusable = true;
                element.PropertyChanged += _onElementPropertyChanged;
                element.AttachedToVisualTree += _onElementAttached;
                element.DetachedFromVisualTree += _onElementDetached;

                // A control that is hidden when the property is set gets no block until its
                // IsVisible becomes true.
                if(element.IsVisible) _setBlock(element);
            }
        }

        private static void _onElementPropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e) {
            // Only IsVisible changes matter here; every other property change is ignored.
            if(sender is not Control element || e.Property != Visual.IsVisibleProperty) return;

            if(e.GetNewValue<bool>())
                _setBlock(element);
            else
                _liftBlock(element);
        }

        private static void _onElementAttached(object? sender, VisualTreeAttachmentEventArgs e) {
            // A visible control that is moved into another window gets its block on the new
            // TopLevel, because detaching has already lifted the old one.
            if(sender is Control element && element.IsVisible) _setBlock(element);
        }

        private static void _onElementDetached(object? sender, VisualTreeAttachmentEventArgs e) {
            if(sender is Control element) _liftBlock(element);
        }

        /// <summary>
        /// Adds the swallow handlers to the window and focuses the element so its own key handling still works.
        /// </summary>
        private static void _setBlock(Control element) {
            // Lifting first keeps at most one pair of handlers, for example when a visibility
            // change and an attach both call this, and it moves the block if the TopLevel has
            // changed.
            _liftBlock(element);

            // A control outside any visual tree has no TopLevel, so nothing is blocked until the
            // attach handler calls this again.
            if(TopLevel.GetTopLevel(element) is not { } topLevel) return;

            // Tunnel handlers on the TopLevel run before any handler on its descendants, so each
            // key is marked handled before window-level bubbling logic can react.
            topLevel.AddHandler(
                InputElement.KeyDownEvent,
                _swallowKey,
                RoutingStrategies.Tunnel,
                handledEventsToo: false);
            topLevel.AddHandler(
                InputElement.KeyUpEvent,
                _swallowKey,
                RoutingStrategies.Tunnel,
                handledEventsToo: false);
            element.SetValue(_blockedTopLevelProperty, topLevel);
            element.Focus();
        }

        /// <summary>
        /// Removes the swallow handlers previously added to the window, if any.
        /// </summary>
        private static void _liftBlock(Control element) {
            TopLevel? topLevel = element.GetValue(_blockedTopLevelProperty);
            // Returning early makes lifting harmless when no block was ever set.
            if(topLevel is null) return;

            topLevel.RemoveHandler(InputElement.KeyDownEvent, _swallowKey);
            topLevel.RemoveHandler(InputElement.KeyUpEvent, _swallowKey);
            element.SetValue(_blockedTopLevelProperty, null);
        }

        private static void _swallowKey(object? sender, KeyEventArgs e) {
            e.Handled = true;
        }
    }
}

/*
 * Lets a control be dragged inside its parent with the left mouse button, moving it by replacing
 * its RenderTransform with a TranslateTransform instead of changing its layout. Setting
 * DragsWithinParent to true wires pointer press, move and release handlers. A press starts a drag
 * only when it lands on a descendant marked IsDragHandle; it stores the pointer position in parent
 * coordinates in a private attached property and captures the pointer. Each move adds the distance
 * from that stored point to the current translation, clamps the result with
 * OverlayDragPosition.Clamp, and stores the new point. Release clears the point, and the element's
 * transform is reset whenever it becomes visible again.
 */
using System.Diagnostics.CodeAnalysis;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.VisualTree;
using GUI.Utilities;

namespace GUI.Styles.Custom_Attached_Properties {
    /// <summary>
    /// Allows <see cref="Control"/>s to be dragged with the mouse, thus changing their position via <see cref="TranslateTransform"/>.
    /// </summary>
    public class ElementDragBehaviour {

        public static readonly AttachedProperty<bool> DragsWithinParentProperty =
            AvaloniaProperty.RegisterAttached<ElementDragBehaviour, Control, bool>("DragsWithinParent");

        public static readonly AttachedProperty<bool> IsDragHandleProperty =
            AvaloniaProperty.RegisterAttached<ElementDragBehaviour, Control, bool>("IsDragHandle");

        /// <summary>
        /// A null value means no drag is in progress, and _onPointerMoved ignores moves while it is
        /// null.
        /// </summary>
        private static readonly AttachedProperty<Point?> _dragOriginProperty =
            AvaloniaProperty.RegisterAttached<ElementDragBehaviour, Control, Point?>("DragOrigin", null);


        static ElementDragBehaviour() {
            DragsWithinParentProperty.Changed.AddClassHandler<Control>(_onDragsWithinParentChanged);
        }


        public static void SetDragsWithinParent(Control element, bool value) =>
            element.SetValue(DragsWithinParentProperty, value);
        public static bool GetDragsWithinParent(Control element) =>
            element.GetValue(DragsWithinParentProperty);
        public static void SetIsDragHandle(Control element, bool value) =>
            element.SetValue(IsDragHandleProperty, value);
        public static bool GetIsDragHandle(Control element) =>
            element.GetValue(IsDragHandleProperty);


        private static void _onDragsWithinParentChanged(
                Control element,
                AvaloniaPropertyChangedEventArgs e) {
            // Removing every handler first means toggling the property leaves at most one set of
            // handlers attached.
            element.RemoveHandler(InputElement.PointerPressedEvent, _onPointerPressed);
            element.RemoveHandler(InputElement.PointerMovedEvent, _onPointerMoved);
            element.RemoveHandler(InputElement.PointerReleasedEvent, _onPointerReleased);
            element.PropertyChanged -= _onElementPropertyChanged;

            if(e.GetNewValue<bool>()) {
                element.AddHandler(InputElement.PointerPressedEvent, _onPointerPressed);
                element.AddHandler(InputElement.PointerMovedEvent, _onPointerMoved);
                element.AddHandler(InputElement.PointerReleasedEvent, _onPointerReleased);
                element.PropertyChanged += _onElementPropertyChanged; // Fix. See below
            }
        }

        /// <summary>
        /// Fixes bug where the element might keep its <see cref="TranslateTransform"/> when it is displayed to the user again.
        /// </summary>
        private static void _onElementPropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e) {
            if(sender is Control element && e.Property == Visual.IsVisibleProperty && e.GetNewValue<bool>())
                element.RenderTransform = null;
        }

        private static void _onPointerPressed(object? sender, PointerPressedEventArgs e) {
            Control? element = sender as Control;
            // A Visual parent is required because every position is measured in the parent's
            // coordinates, and right or middle presses are ignored.
            if(element?.Parent is not Visual parent
                    || !e.GetCurrentPoint(element).Properties.IsLeftButtonPressed)
                return;

            if(!_isOnHandle(e.Source as Visual, element)) 
                return;

            element.SetValue(_dragOriginProperty, e.GetPosition(parent));
            // Capture keeps move and release events going to the element when the pointer leaves
            // its bounds, and Handled stops ancestors from also reacting to the press.
            e.Pointer.Capture(element);
            e.Handled = true;
        }

        private static bool _isOnHandle(Visual? pressed, Control element) {
            // The walk stops before reaching element, so only descendants count as handles and
            // IsDragHandle on the element itself is never checked; pressing a TextBlock inside a
            // Border marked as a handle succeeds when the walk reaches the Border.
            for(Visual? v = pressed; v is not null && v != element; v = v.GetVisualParent()) {
                if(v is Control c && GetIsDragHandle(c)) return true;
            }
            return false;
        }

        private static void _onPointerMoved(object? sender, PointerEventArgs e) {
            Control? element = sender as Control;
            if(
                element?.Parent is not Visual parent
                || element.GetValue(_dragOriginProperty) is not { } dragOrigin
            )
                return;

            Point mousePosition = e.GetPosition(parent);
            // Example: with a stored origin of (100,50) and the mouse now at (110,45), the offset
            // is (10,-5); added to an existing translation of (20,0), this gives (30,-5) before
            // clamping.
            Point offset = mousePosition - dragOrigin;

            TranslateTransform? renderTransform = element.RenderTransform as TranslateTransform;
            Point newRenderTransform =
                    (renderTransform is not null
                        ? new(renderTransform.X, renderTransform.Y)
                        : new(0, 0))
                    + offset;
            // Clamping is done against the current sizes of the parent and the element, so the
            // result depends on their layout bounds at the time of the move.
            newRenderTransform = OverlayDragPosition.Clamp(
                    offset: newRenderTransform,
                    parent: parent.Bounds.Size,
                    element: element.Bounds.Size);

            element.RenderTransform = new TranslateTransform(newRenderTransform.X, newRenderTransform.Y);
            // Storing the current mouse position makes the next offset relative to this move
            // rather than to the original press.
            element.SetValue(_dragOriginProperty, (Point?)mousePosition);
            e.Handled = true;
        }
        
        private static void _onPointerReleased(object? sender, PointerReleasedEventArgs e) {
            Control? element = sender as Control;
            if(element is null) return;

            // Clearing the origin ends the drag, so later moves without a new press leave the
            // element where it is.
            element.SetValue(_dragOriginProperty, null);
            e.Pointer.Capture(null);
        }
    }
}

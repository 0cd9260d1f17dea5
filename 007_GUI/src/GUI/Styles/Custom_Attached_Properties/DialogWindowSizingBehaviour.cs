/*
 * Lets a dialog window declare a desired width and height through two attached properties, and
 * resizes the window to dimensions scaled by WindowDefaultSizingService whenever either one
 * changes. Both properties default to NaN, so no resizing happens until both have been set. The
 * same change handler also subscribes to the window's TemplateApplied event, which hands the
 * window to ResizingManager once its template exists. Resizing is skipped in the designer, when
 * there is no current application, and when the application does not use a classic desktop
 * lifetime.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Controls.Primitives;

using GUI.Services;
using GUI.Services.WindowManipulation;


namespace GUI.Styles.Custom_Attached_Properties {
    public class DialogWindowSizingBehaviour {

        public static readonly AttachedProperty<double> DesiredWidthProperty =
            AvaloniaProperty.RegisterAttached<DialogWindowSizingBehaviour, Window, double>(
                "DesiredWidth", double.NaN);

        public static readonly AttachedProperty<double> DesiredHeightProperty =
            AvaloniaProperty.RegisterAttached<DialogWindowSizingBehaviour, Window, double>(
                "DesiredHeight", double.NaN);


        static DialogWindowSizingBehaviour() {
            // Both properties share one handler, so setting width and then height on a window runs
            // it twice.
            DesiredWidthProperty.Changed.AddClassHandler<Window>(_onDesiredSizeChanged);
            DesiredHeightProperty.Changed.AddClassHandler<Window>(_onDesiredSizeChanged);
        }


        public static void SetDesiredWidth(Window window, double value) =>
            window.SetValue(DesiredWidthProperty, value);
        public static double GetDesiredWidth(Window window) =>
            window.GetValue(DesiredWidthProperty);
        public static void SetDesiredHeight(Window window, double value) =>
            window.SetValue(DesiredHeightProperty, value);
        public static double GetDesiredHeight(Window window) =>
            window.GetValue(DesiredHeightProperty);


        private static void _onDesiredSizeChanged(Window window, AvaloniaPropertyChangedEventArgs e) {
            // Removing before adding keeps exactly one TemplateApplied subscription, even though
            // this handler runs once for each property change.
            window.TemplateApplied -= _onTemplateApplied;
            window.TemplateApplied += _onTemplateApplied;

            if(
                    Design.IsDesignMode
                    || Avalonia.Application.Current?.ApplicationLifetime 
                            is not IClassicDesktopStyleApplicationLifetime)
                return;

            var width = GetDesiredWidth(window);
            var height = GetDesiredHeight(window);
            // With only the width set, the height is still NaN and the handler returns here; the
            // later height change then applies both values together.
            if(double.IsNaN(width) || double.IsNaN(height)) return;

            (window.Width, window.Height) = WindowDefaultSizingService
                    .GetScaledWindowDimensions(width, height);
        }

        private static void _onTemplateApplied(object? sender, TemplateAppliedEventArgs e) {
            // The designer check is repeated here because the TemplateApplied subscription is made
            // before the early return above.
            if(sender is Window w && !Design.IsDesignMode)
                ResizingManager.AttachResizeToWindow(window: w, e: e);
        }
    }
}

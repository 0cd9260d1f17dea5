/*
 * Sets up a dialog window that starts at a display-scaled 650 by 650 size and gets resize handling
 * once its template is applied.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Controls.Primitives;
using GUI.Services;
using GUI.Services.WindowManipulation;

namespace GUI.Views;

public partial class EditRecordingDialogWindow : Window
{
    public EditRecordingDialogWindow()
    {
        this.InitializeComponent();

        // Apply the default size of 650x650, scaled for the display
        var size = WindowDefaultSizingService.GetScaledWindowDimensions(650, 650);
        this.Width = size.width;
        this.Height = size.height;
    }

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);
        // This runs after the base call, so the template passed in e is already applied when
        // resize handling is attached.
        ResizingManager.AttachResizeToWindow(this, e);
    }
}

/*
 * Opens a dialog window at a scaled 780 by 550 default size and attaches resize handling once its
 * template is applied.
 */
using Avalonia.Controls;

namespace GUI;


public partial class SetCalibratedMeasurementSubsetDialogWindow : Avalonia.Controls.Window
{
  public SetCalibratedMeasurementSubsetDialogWindow()
  {
    InitializeComponent();
    (double width, double height) = Services.WindowDefaultSizingService.GetScaledWindowDimensions(780, 550);

    Width = width;
    Height = height;
  }

  protected override void OnApplyTemplate(Avalonia.Controls.Primitives.TemplateAppliedEventArgs e)
  {
    base.OnApplyTemplate(e);
    // Runs after the base call and needs the template's event args, which the constructor does not
    // have.
    Services.WindowManipulation.ResizingManager.AttachResizeToWindow(this, e);
  }
}

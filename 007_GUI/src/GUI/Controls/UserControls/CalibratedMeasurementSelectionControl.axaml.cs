/*
 * Code-behind for an Avalonia user control whose layout is defined in markup.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace GUI.Controls.UserControls;

public partial class CalibratedMeasurementSelectionControl : UserControl
{
    public CalibratedMeasurementSelectionControl()
    {
        // Loads the paired AXAML markup to build this control's contents.
        InitializeComponent();
    }
}

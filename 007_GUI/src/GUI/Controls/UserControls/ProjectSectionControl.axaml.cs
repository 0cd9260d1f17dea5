/*
 * Avalonia user control with no behaviour of its own beyond building its markup-defined content.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;

namespace GUI;

public partial class ProjectSectionControl : UserControl
{
    public ProjectSectionControl()
    {
        // Named child controls are only available after this call returns.
        InitializeComponent();
    }
}

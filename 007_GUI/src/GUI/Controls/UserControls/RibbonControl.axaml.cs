/*
 * Defines a user control whose constructor loads its XAML layout.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace GUI;

public partial class RibbonControl : UserControl
{
    public RibbonControl()
    {
        // Passing true has the generated initializer load the markup.
        this.InitializeComponent(true);
    }
}

/*
 * Avalonia user control whose code-behind only loads its XAML layout.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace GUI;

public partial class LoadingPromptOverlayControl : UserControl
{
    public LoadingPromptOverlayControl()
    {
        InitializeComponent();
    }
}

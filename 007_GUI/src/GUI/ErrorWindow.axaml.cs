/*
 * An Avalonia window whose constructor only loads its markup-defined layout.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace GUI;

public partial class ErrorWindow : Window
{
    public ErrorWindow()
    {
        // Loads the XAML layout; without this call the window shows nothing.
        InitializeComponent();
    }
}

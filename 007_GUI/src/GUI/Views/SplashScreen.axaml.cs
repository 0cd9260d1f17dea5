/*
 * Avalonia window whose constructor loads the layout declared in its paired XAML.
 */
using Avalonia;
using Avalonia.Controls;

namespace GUI.Views;

public partial class SplashScreen : Window
{
    public SplashScreen()
    {
        InitializeComponent();
    }
}

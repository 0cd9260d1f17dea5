/*
 * Backs the main Avalonia window, whose constructor just loads its XAML-defined layout.
 */
using Avalonia.Controls;

namespace GUI.Views;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
    }
}

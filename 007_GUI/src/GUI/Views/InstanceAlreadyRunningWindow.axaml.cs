/*
 * Window that builds its markup-defined layout on construction and closes itself when its
 * routed-event handler fires.
 */
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Controls;

namespace GUI.Views;

public partial class InstanceAlreadyRunningWindow : Window
{
    public InstanceAlreadyRunningWindow()
    {
        InitializeComponent();
    }

    public void CloseWindow(object sender, RoutedEventArgs e)
    {
        Close();
    }
}

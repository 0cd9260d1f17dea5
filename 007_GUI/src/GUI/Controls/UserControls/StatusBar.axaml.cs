/*
 * Code-behind for the status bar control; the constructor loads its markup.
 */
using Avalonia.Controls;

namespace GUI;

public partial class StatusBar : UserControl
{
    public StatusBar()
    {
        InitializeComponent();
    }
}

/*
 * Avalonia window whose constructor builds its controls from the window's markup.
 */
using Avalonia.Controls;

namespace GUI.Views;

public partial class ImportPlotDialogWindow : Window
{
    public ImportPlotDialogWindow()
    {
        InitializeComponent();
    }
}

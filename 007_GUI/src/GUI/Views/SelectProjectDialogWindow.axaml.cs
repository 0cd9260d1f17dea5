/*
 * Code-behind for a window whose layout comes from its markup.
 */
using Avalonia.Controls;

namespace GUI.Views;

public partial class SelectProjectDialogWindow : Window
{
    public SelectProjectDialogWindow()
    {
        // Builds the controls defined in the paired markup.
        InitializeComponent();
    }
}

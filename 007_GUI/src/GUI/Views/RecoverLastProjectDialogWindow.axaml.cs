/*
 * Avalonia window code-behind that only builds its controls from XAML markup.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace GUI.Views;

public partial class RecoverLastProjectDialogWindow : Window
{
    public RecoverLastProjectDialogWindow()
    {
        // Loads the paired XAML layout; without this call the window stays empty.
        InitializeComponent();
    }
}

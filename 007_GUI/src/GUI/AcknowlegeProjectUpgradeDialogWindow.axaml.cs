/*
 * Avalonia window code-behind whose constructor only loads the layout declared in its XAML.
 */
using Avalonia.Controls;

namespace GUI;

public partial class AcknowlegeProjectUpgradeDialogWindow : Window
{
    public AcknowlegeProjectUpgradeDialogWindow()
    {
        InitializeComponent();
    }
}

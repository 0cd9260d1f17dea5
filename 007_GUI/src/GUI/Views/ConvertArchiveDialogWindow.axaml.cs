using Avalonia.Controls;

namespace GUI.Views;

/// <summary>
/// Asks whether an archive with small pages is converted before it is imported (UserConvertArchivePrompt).
/// </summary>
public partial class ConvertArchiveDialogWindow : Window
{
    public ConvertArchiveDialogWindow()
    {
        InitializeComponent();
    }
}

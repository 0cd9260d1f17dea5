using Avalonia.Controls;

namespace GUI;

/// <summary>
/// Shows the details of the selected project item (DetailsWidgetViewModel) in the project section.
/// </summary>
public partial class DetailsWidget : UserControl
{
    public DetailsWidget()
    {
        InitializeComponent();
    }
}

using Avalonia.Controls;

namespace GUI;

/// <summary>
/// Shows a summary statistics widget (SummaryWidgetViewModel) in a main-section tab.
/// </summary>
public partial class SummaryWidget : UserControl
{
    public SummaryWidget()
    {
        InitializeComponent();
    }
}

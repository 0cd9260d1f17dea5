using Avalonia.Controls;

namespace GUI;

/// <summary>
/// Shows a blockade summary widget (BlockadeSummaryWidgetViewModel) in a main-section tab.
/// </summary>
public partial class BlockadeSummaryWidget : UserControl
{
    public BlockadeSummaryWidget()
    {
        InitializeComponent();
    }
}

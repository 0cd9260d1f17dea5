using Avalonia;
using Avalonia.Controls;
using GUI.ViewModels.ProjectItems;

namespace GUI.Controls.UserControls;

/// <summary>
/// Shows an <see cref="IFailedConditionsIndicatorViewModel"/>: its icon while conditions failed, the messages as tooltip.
/// </summary>
public partial class FailedConditionsIndicator : UserControl
{
    public static readonly StyledProperty<IFailedConditionsIndicatorViewModel?> ViewModelProperty =
        AvaloniaProperty.Register<FailedConditionsIndicator, IFailedConditionsIndicatorViewModel?>(nameof(ViewModel));

    public IFailedConditionsIndicatorViewModel? ViewModel
    {
        get => GetValue(ViewModelProperty);
        set => SetValue(ViewModelProperty, value);
    }

    public FailedConditionsIndicator()
    {
        InitializeComponent();
    }
}

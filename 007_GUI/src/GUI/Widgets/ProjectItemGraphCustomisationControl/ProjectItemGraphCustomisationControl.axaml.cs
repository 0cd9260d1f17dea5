/*
 * Templated control that shows its MarkerComboBox only when the nearest GraphWidget above it in
 * the visual tree is a ScatterPlotWidget. Visibility is set when the template is applied and
 * checked again whenever MarkersAreEnabled changes. The result depends only on the ancestor type,
 * not on the property's value.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.VisualTree;
using GUI.ViewModels.Graphing;
using WellaRia.Other.Widgets;

namespace GUI;

public class ProjectItemGraphCustomisationControl : TemplatedControl
    // This control requires access to the parent GraphWidget. It uses the Avalonia.VisualTree FindAncestorOfType methods and
    // as such does not follow the MVVM design pattern. This is your warning.
{
    public static readonly StyledProperty<bool> MarkersAreEnabledProperty =
        AvaloniaProperty.Register<ProjectItemGraphCustomisationControl, bool>(nameof(MarkersAreEnabled));

    public bool MarkersAreEnabled
    {
        get => GetValue(MarkersAreEnabledProperty);
        set => SetValue(MarkersAreEnabledProperty, value);
    }

    private ComboBox? _markerComboBox;

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);

        // Stays null if the template has no ComboBox of that name, and then visibility updates do
        // nothing.
        _markerComboBox = e.NameScope.Find("MarkerComboBox") as ComboBox;
        
        UpdateComboBoxVisibility();
        
        // A class handler fires for every instance of this type, so the instance to update is
        // taken from sender rather than from this.
        MarkersAreEnabledProperty.Changed.AddClassHandler<ProjectItemGraphCustomisationControl>((sender, _) =>
        {
            sender.UpdateComboBoxVisibility();
        });
    }

    private void UpdateComboBoxVisibility()
    {
        if (_markerComboBox != null)
        {
            // Returns null when no GraphWidget is an ancestor, for example before the control is
            // attached. The type test is then false and the combo box is hidden.
            var graphWidget = this.FindAncestorOfType<GraphWidget>();

            bool isScatterPlot = graphWidget is ScatterPlotWidget;

            _markerComboBox.IsVisible = isScatterPlot;
        }
    }
}

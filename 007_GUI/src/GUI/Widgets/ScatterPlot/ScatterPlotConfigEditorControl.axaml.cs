/*
 * Templated control that exposes a scatter plot configuration editor view model through a
 * ViewModel styled property for its template; it holds no further logic.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using GUI.ViewModels.Graphing;
using ScottPlot;

namespace GUI;

public class ScatterPlotConfigEditorControl : TemplatedControl
{
    public static StyledProperty<ScatterPlotConfigEditorViewModel?> ViewModelProperty =
        AvaloniaProperty.Register<ScatterPlotConfigEditorControl, ScatterPlotConfigEditorViewModel?>(nameof(ViewModel));

    public ScatterPlotConfigEditorViewModel? ViewModel
    {
        get => GetValue(ViewModelProperty);
        set => SetValue(ViewModelProperty, value);
    }
}

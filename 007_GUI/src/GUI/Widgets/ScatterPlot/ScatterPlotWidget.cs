/*
 * Redraws whenever the view model raises ScatterPlotConfigurationUpdated. On each draw it adds one
 * scatter series per project item, then sets the title, axis labels and legend alignment from the
 * view model's configuration. The subscription follows both the ViewModel property and the
 * load/unload cycle. Axis limits are left to ScottPlot's automatic scaling.
 */
using System;
using Avalonia;
using Avalonia.Interactivity;
using GUI.ViewModels.MainSection;
using IdsInfrastructure.DataStructures.Widgets;
using WellaRia.Other.Widgets;
using ScottPlot;
using ScottPlot.Avalonia;

namespace GUI;

/// <summary>
/// The scatter plot widget's view: draws each project item's scatter points on the graph widget the histogram uses
/// (its template is GraphWidget's, with the AvaPlot "Graph").
/// </summary>
public class ScatterPlotWidget : GraphWidget
{
    private void _scatterPlotConfigurationUpdatedEventHandler(object? sender, EventArgs e)
    {
        RedrawOnUiThread();
    }

    /// <summary>
    /// Reattaches the handler that OnUnloaded removed. Removing it first stops a double attach when
    /// OnPropertyChanged already added it. ViewModel must be a non-null ScatterPlotWidgetViewModel
    /// by now, or the cast or dereference throws.
    /// </summary>
    protected sealed override void OnLoaded(RoutedEventArgs e)
    {
        base.OnLoaded(e);

        ((ScatterPlotWidgetViewModel)ViewModel).ScatterPlotConfigurationUpdated -= _scatterPlotConfigurationUpdatedEventHandler;
        ((ScatterPlotWidgetViewModel)ViewModel).ScatterPlotConfigurationUpdated += _scatterPlotConfigurationUpdatedEventHandler;
    }

    /// <summary>
    /// Detaching keeps the view model's event from holding and redrawing an unloaded view.
    /// </summary>
    protected sealed override void OnUnloaded(RoutedEventArgs e)
    {
        base.OnUnloaded(e);

        ((ScatterPlotWidgetViewModel)ViewModel).ScatterPlotConfigurationUpdated -= _scatterPlotConfigurationUpdatedEventHandler;
    }

    protected sealed override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        // Moves the subscription from the replaced view model to the new one, so the old one no
        // longer triggers redraws here; both casts assume ScatterPlotWidgetViewModel.
        if (change.Property == ViewModelProperty)
        {
            if (change.OldValue is not null)
            {
                ((ScatterPlotWidgetViewModel)change.OldValue).ScatterPlotConfigurationUpdated -=
                    _scatterPlotConfigurationUpdatedEventHandler;
            }

            if (change.NewValue is not null)
            {
                ((ScatterPlotWidgetViewModel)change.NewValue).ScatterPlotConfigurationUpdated +=
                    _scatterPlotConfigurationUpdatedEventHandler;
            }
        }
    }

    protected override void OnConfiguringPlot(AvaPlot plot)
    {
        var viewModel = (ScatterPlotWidgetViewModel)ViewModel;

        foreach (var projectItemGraph in viewModel.ProjectItemGraphData)
        {
            var points = projectItemGraph.Points;
            var config = projectItemGraph.Config;

            // Points are paired by index across XAxis and YAxis. Series are added in list order,
            // so later items are drawn over earlier ones.
            var scatter = plot.Plot.Add.ScatterPoints(points.XAxis, points.YAxis);

            // Apply config colour and marker
            scatter.Color = AvaloniaToScottplotHex(config.Colour);
            // Every marker type ends up as a filled circle: Circle maps to it, and any other value
            // falls to the default arm.
            scatter.MarkerShape = config.MarkerEnum switch
            {
                ScatterMarkerType.Circle => MarkerShape.FilledCircle,
                _ => MarkerShape.FilledCircle,
            };

            scatter.LegendText = points.LegendText;
        }

        plot.Plot.Title(viewModel.ScatterPlotConfiguration.Title);
        plot.Plot.XLabel(viewModel.ScatterPlotConfiguration.XAxisLabel);
        plot.Plot.YLabel(viewModel.ScatterPlotConfiguration.YAxisLabel);

        // Maps LegendPosition to ScottPlot's Alignment one to one; an undefined value gives
        // LowerRight.
        plot.Plot.Legend.Alignment = viewModel.ScatterPlotConfiguration.LegendPosition switch
        {
            LegendPosition.UpperLeft => Alignment.UpperLeft,
            LegendPosition.UpperCenter => Alignment.UpperCenter,
            LegendPosition.UpperRight => Alignment.UpperRight,
            LegendPosition.LowerLeft => Alignment.LowerLeft,
            LegendPosition.LowerCenter => Alignment.LowerCenter,
            LegendPosition.LowerRight => Alignment.LowerRight,
            _ => Alignment.LowerRight,
        };
    }

    protected override void SetLimits(AvaPlot plot)
    {
        // Scatter plots keep the automatic limits
    }

    /// <summary>
    /// Makes Avalonia look up GraphWidget's control theme for this subclass, which is how it gets
    /// GraphWidget's template.
    /// </summary>
    protected override Type StyleKeyOverride => typeof(GraphWidget);
}

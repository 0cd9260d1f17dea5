/*
 * Draws histograms. For each project item graph in the view model, it adds a bar series coloured
 * from that item's config and sizes every bar to the configured bin size, shifted by half a bin.
 * It then applies the title, axis labels, Y tick format and legend position from the histogram
 * configuration. It listens to the view model's HistogramConfigurationUpdated event and requests a
 * merged UI-thread redraw. The subscription moves when the view model changes and is dropped on
 * unload. SetLimits keeps the Y axis from going below zero.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using DynamicData;
using GUI.ViewModels.MainSection;
using IdsInfrastructure.DataStructures.Widgets;
using WellaRia.Other.Widgets;
using ScottPlot;
using ScottPlot.Avalonia;
using ScottPlot.Plottables;
using ScottPlot.TickGenerators;
using Bar = ScottPlot.Bar;

namespace GUI;

public class HistogramWidget : GraphWidget
{
    private void _histogramConfigurationUpdatedEventHandler(object? sender, EventArgs e)
    {
        // Posts instead of drawing directly, so a burst of configuration updates collapses into
        // one draw on the UI thread.
        RedrawOnUiThread();
    }

    protected sealed override void OnLoaded(RoutedEventArgs e)
    {
        // Removing the handler before adding it keeps at most one subscription. This covers a
        // reload after an unload and the case where OnPropertyChanged has already subscribed.
        base.OnLoaded(e);

        ((HistogramWidgetViewModel)ViewModel).HistogramConfigurationUpdated -= _histogramConfigurationUpdatedEventHandler;
        ((HistogramWidgetViewModel)ViewModel).HistogramConfigurationUpdated += _histogramConfigurationUpdatedEventHandler;
    }

    protected sealed override void OnUnloaded(RoutedEventArgs e)
    {
        base.OnUnloaded(e);

        ((HistogramWidgetViewModel)ViewModel).HistogramConfigurationUpdated -= _histogramConfigurationUpdatedEventHandler;
    }

    protected sealed override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);

        // Moves the configuration subscription from the old view model to the new one. The base
        // call above has already redrawn if both are non-null.
        if (change.Property == ViewModelProperty)
        {
            if (change.OldValue is not null)
            {
                ((HistogramWidgetViewModel)change.OldValue).HistogramConfigurationUpdated -=
                    _histogramConfigurationUpdatedEventHandler;
            }

            if (change.NewValue is not null)
            {
                ((HistogramWidgetViewModel)change.NewValue).HistogramConfigurationUpdated +=
                    _histogramConfigurationUpdatedEventHandler;
            }
        }
    }

    protected override void OnConfiguringPlot(AvaPlot plot)
    {
        var viewModel = ViewModel as HistogramWidgetViewModel;

        foreach (var projectItemGraph in ViewModel.ProjectItemGraphData)
        {
            var points = projectItemGraph.Points;
            var config = projectItemGraph.Config;
            
            var histogram = plot.Plot.Add.Bars(points.XAxis, points.YAxis);
            
            // Apply config colours
            histogram.Color = AvaloniaToScottplotHex(config.Colour);
            
            histogram.LegendText = points.LegendText;
            
            // Shift each bar by half the bin size
            foreach (Bar bar in histogram.Bars)
            {
                bar.Size = viewModel.HistogramConfiguration.BinSize;
                // ScottPlot centres a bar on its Position, so adding half a bin puts the left edge
                // at the given X. With BinSize 10, an X of 20 gives a bar centred at 25 covering
                // 20 to 30.
                bar.Position += viewModel.HistogramConfiguration.BinSize / 2;
            }
        }

        plot.Plot.Title(viewModel.HistogramConfiguration.Title);
        plot.Plot.XLabel(viewModel.HistogramConfiguration.XAxisLabel);
        plot.Plot.YLabel(viewModel.HistogramConfiguration.YAxisLabel);
        // Concentration values get scientific labels, so 12345 shows as "1.2E+4". Count and any
        // other unit keep the default numeric labels.
        plot.Plot.Axes.Left.TickGenerator = viewModel.HistogramConfiguration.UnitType switch
        {
            HistogramUnitType.Count => new NumericAutomatic(),
            HistogramUnitType.Concentration_pPerMl => new NumericAutomatic
            {
                LabelFormatter = (value) => value.ToString("0.0E+0")
            },
            _ => new NumericAutomatic(),
        };
        
        // Any unmatched position falls back to the lower right.
        plot.Plot.Legend.Alignment = viewModel.HistogramConfiguration.LegendPosition switch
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
        // Fix Y axis lower bound to 0 for histograms
        AxisLimits limits = plot.Plot.Axes.GetLimits();
        
        // Only the bottom changes, and only when autoscaling has put it below zero; left, right
        // and top keep their autoscaled values.
        if (limits.Bottom < 0)
        {
            plot.Plot.Axes.SetLimits(
                left: limits.Left,
                right: limits.Right,
                bottom: 0,
                top: limits.Top);
        }
    }

    /// <summary>
    /// Reuses the GraphWidget style and template, which supplies the AvaPlot named "Graph" that the
    /// base class looks up.
    /// </summary>
    protected override Type StyleKeyOverride => typeof(GraphWidget);
}

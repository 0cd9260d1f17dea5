using System;
using Avalonia;
using Avalonia.Controls.Primitives;
using ScottPlot;
using ScottPlot.Avalonia;


namespace GUI;

/// <summary>
/// Fixed demo content with no view model data.
/// </summary>
public class MockGraphWidget : GraphWidget
{
    // Mockup for new GraphWidget styling
    protected override void OnConfiguringPlot(AvaPlot plotControl)
    {
        // Line 1 — vertical at X = -1
        double[] xs1 = { -1, -1 };
        double[] ys1 = { 0.5, 2.5 };
        
        // Line 2 — vertical at X = 1
        double[] xs2 = { 1, 1 };
        double[] ys2 = { 0.5, 2.5 };

        // Parabola curve
        int pointCount = 30;
        double[] curveXs = new double[pointCount];
        double[] curveYs = new double[pointCount];

        for (int i = 0; i < pointCount; i++)
        {
            // Dividing by pointCount - 1 makes t run from exactly 0 to 1, so the last point lands
            // on x = 3.
            double t = (double)i / (pointCount - 1);

            // Map t → x in [-3, 3]
            double x = -3 + 6 * t;

            // Parabola: y = -2 + 4 * (t - 1/2)^2
            double y = -2 + 4 * Math.Pow(t - 0.5, 2);

            curveXs[i] = x;
            curveYs[i] = y;
        }

        // Add scatter lines (no markers)
        var scatter1 = plotControl.Plot.Add.Scatter(xs1, ys1, Color.FromHex("#F04B9E"));
        
        var scatter2 = plotControl.Plot.Add.Scatter(xs2, ys2, Color.FromHex("#F04B9E"));

        var curveScatter =
            plotControl.Plot.Add.Scatter(curveXs, curveYs, Color.FromHex("#F04B9E"));

        // Optional styling
        scatter1.LineWidth = 3;
        scatter2.LineWidth = 3;
        curveScatter.LineWidth = 3;

        // Titles
        plotControl.Plot.Title("Mock Title");
        plotControl.Plot.XLabel("Mock X axis");
        plotControl.Plot.YLabel("Mock Y axis");
        
        // The size is fixed, not taken from the layout.
        plotControl.Width = 1450;
        plotControl.Height = 800;

        // Both backgrounds are transparent so the image behind the plot shows through.
        plotControl.Plot.DataBackground.Color = ScottPlot.Color.FromColor(System.Drawing.Color.Transparent);
        plotControl.Plot.FigureBackground.Color = ScottPlot.Color.FromColor(System.Drawing.Color.Transparent);
        
        // Remove default background grid bounds, as we use the image to set it ourselves
        plotControl.Plot.RenderManager.RenderActions.RemoveAt(1);
        plotControl.Refresh();
    }

    protected override void SetLimits(AvaPlot plot)
    {
        // Fix axis limits
        plot.Plot.Axes.SetLimits(-4, 4, -4, 4);
    }

    protected override Type StyleKeyOverride => typeof(GraphWidget);
}

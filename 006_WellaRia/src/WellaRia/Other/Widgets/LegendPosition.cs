/*
 * Legend placement; ScatterPlotWidget maps each value to the matching ScottPlot Alignment.
 */
namespace WellaRia.Other.Widgets;

public enum LegendPosition
{
    UpperLeft,
    UpperCenter,
    UpperRight,
    LowerLeft,
    LowerCenter,
    LowerRight
}

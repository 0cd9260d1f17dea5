/*
 * Converts a list of scatter-plot points or of histogram bins into one GraphPoints value.
 */
using WellaRia.Other.Widgets;

namespace IdsInfrastructure.Services.Widget.Graphing;

public interface IGraphPointsFactory
{
	GraphPoints CreateGraphPoints(List<ScatterPlotPoint> scatterPlotPoints);
	GraphPoints CreateGraphPoints(List<HistogramBin> histogramBins);
}

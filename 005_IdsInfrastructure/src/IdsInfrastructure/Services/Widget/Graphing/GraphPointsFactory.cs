/*
 * Turns scatter-plot points or histogram bins into a GraphPoints pair of parallel X and Y lists.
 * Input order is kept, so index i in both lists comes from the i-th point or bin, and an empty
 * input gives two empty lists.
 */
using WellaRia.Other.Widgets;

namespace IdsInfrastructure.Services.Widget.Graphing
{
    public class GraphPointsFactory : IGraphPointsFactory
    {
        public GraphPoints CreateGraphPoints(List<ScatterPlotPoint> scatterPlotPoints)
        {
            var xCoordinates = scatterPlotPoints.Select(p => p.X).ToList();
            var yCoordinates = scatterPlotPoints.Select(p => p.Y).ToList();

            var histogramGraphPoints = new GraphPoints(xCoordinates, yCoordinates);
            return histogramGraphPoints;
        }

        public GraphPoints CreateGraphPoints(List<HistogramBin> histogramBins)
        {
            // Each bin is plotted at its start edge rather than its centre, so a bin starting at
            // 2.0 with value 5 becomes the point (2.0, 5).
            var xCoordinates = histogramBins.Select(b => b.BinStart).ToList();
            var yCoordinates = histogramBins.Select(b => b.BinValue).ToList();

            var histogramGraphPoints = new GraphPoints(xCoordinates, yCoordinates);
            return histogramGraphPoints;
        }
    }
}

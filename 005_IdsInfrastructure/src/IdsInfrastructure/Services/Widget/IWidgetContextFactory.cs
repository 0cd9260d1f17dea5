/*
 * Creates each concrete widget context type; the histogram and scatter-plot contexts take their
 * configuration. Can also clone an existing context through the base interface.
 */
using WellaRia.Other.Widgets;

namespace IdsInfrastructure.Services.Widget;

public interface IWidgetContextFactory
{
	IWidgetContext CloneWidgetContext(IWidgetContext widgetContext);
	BlockadeSummaryWidgetContext CreateBlockadeSummaryWidgetContext();
	HistogramWidgetContext CreateHistogramWidgetContext(HistogramConfiguration histogramConfiguration);
	ScatterPlotWidgetContext CreateScatterPlotWidgetContext(ScatterPlotConfiguration scatterPlotConfiguration);
	DetailWidgetContext CreateDetailWidgetContext();
	SummaryStatsWidgetContext CreateSummaryStatsWidgetContext();
}

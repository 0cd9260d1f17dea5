using GUI.ViewModels.MainSection;
using GUI.ViewModels.ProjectSection;
using WellaRia.Entities;
using IdsInfrastructure.Services.Widget;

namespace GUI.Services.Widgets;

/// <summary>
/// Factory service for creating Widgets
/// </summary>
public interface IWidgetViewModelFactory
{
    /// <summary>
    /// Creates a BlockadeSummary WidgetViewModel from a BlockadeSummaryWidgetContext
    /// </summary>
    BlockadeSummaryWidgetViewModel CreateBlockadeSummaryWidgetviewModel(BlockadeSummaryWidgetContext blockadeSummaryWidgetContext);

    /// <summary>
    /// Creates a histogram WidgetViewModel from a HistogramWidgetContext and IProjectItem
    /// </summary>
    HistogramWidgetViewModel CreateHistogramWidgetViewModel(IProjectItem projectItem, HistogramWidgetContext histogramWidgetContext);
    /// <summary>
    /// Creates a scatter plot WidgetViewModel from a ScatterPlotWidgetContext
    /// </summary>
    ScatterPlotWidgetViewModel CreateScatterPlotWidgetViewModel(ScatterPlotWidgetContext scatterPlotWidgetContext);

    /// <summary>
    /// Creates a detail ViewModel widget from a DetailWidgetContext
    /// </summary>
    DetailsWidgetViewModel CreateDetailWidgetViewModel(DetailWidgetContext detailWidgetContext);

    /// <summary>
    /// Creates a summary statistics viewmodel from a SummaryStatsContext
    /// </summary>
    SummaryWidgetViewModel CreateSummaryWidgetViewModel(SummaryStatsWidgetContext summaryStatsWidgetContext);

    /// <summary>
    /// Creates a widget viewmodel from a <see cref="IWidgetContext"/> and a <see cref="IProjectItem"/>
    /// </summary>
    /// <param name="projectItem">The specified project item</param>
    /// <param name="widgetContext">The context to build the viewmodel from</param>
    /// <returns>A viewmodel representing the data in the widgetContext</returns>
    IWidgetViewModel CreateWidgetViewModel(IProjectItem projectItem, IWidgetContext widgetContext);
}

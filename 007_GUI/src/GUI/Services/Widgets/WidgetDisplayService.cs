/*
 * Opens a widget in a new tab. It resolves the project item, builds the widget view model, creates
 * a TabContext seeded with that one item, and wraps both in a TabViewModel with an icon picked by
 * widget context type. The tab service then registers the tab and makes it current. The TabContext
 * is returned so the caller can keep working with the tab's items.
 */
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Application.Services.Actions.ProjectActions;
using Domain.Services.DomainEvents;
using GUI.Services.Tabs;
using GUI.ViewModels;
using GUI.ViewModels.MainSection;
using WellaRia.Entities.Measurements;
using WellaRia.Services.ProjectItem;
using WellaRia.ValueObjects;
using IdsInfrastructure;
using IdsInfrastructure.Services.Tabs;
using IdsInfrastructure.Services.Widget;
using Microsoft.Extensions.Logging;

namespace GUI.Services.Widgets;

public class WidgetDisplayService(
    IDomainEventPublisher domainEventPublisher,
    IProjectItemHandleService projectItemHandleService,
    ITabDisplayService tabService,
    IWidgetViewModelFactory widgetViewModelFactory,
    ProjectItemGraphConfigurationService updateGraphConfigsAction,
    IButtonViewModelFactory buttonViewModelFactory,
    ILogger<TabContext> tabContextLogger
)
    : Application.Services.Actions.ProjectItemActions.IWidgetDisplayService
{
    /// <summary>
    /// Maps the widget context's runtime type to an icon bundled with the app and loads a new
    /// bitmap on each call. Only the four listed context types are supported; any other type throws
    /// ArgumentException.
    /// </summary>
    private IImage _getTabIcon(IWidgetContext widgetContext)
    {
        var icon = widgetContext switch
        {
            BlockadeSummaryWidgetContext => new Bitmap(
                AssetLoader.Open(new Uri("avares://GUI/Assets/BlockadeSummaryIcon.png"))),
            SummaryStatsWidgetContext => new Bitmap(
                AssetLoader.Open(new Uri("avares://GUI/Assets/RecordingStatisticsIcon.png"))),
            HistogramWidgetContext => new Bitmap(
                AssetLoader.Open(new Uri("avares://GUI/Assets/HistogramIcon.png"))),
            ScatterPlotWidgetContext => new Bitmap(
                AssetLoader.Open(new Uri("avares://GUI/Assets/ScatterPlotIcon.png"))),
            _ => throw new ArgumentException("Invalid Widget Context Type")
        };
        return icon;
    }

    public ITabContext DisplayWidget(IWidgetContext widgetContext, ProjectItemHandle projectItemHandle)
    {
        // Create and show widget view
        var projectItem = projectItemHandleService.ResolveHandle(projectItemHandle);
        var widgetVm = widgetViewModelFactory.CreateWidgetViewModel(projectItem, widgetContext);

        // Generate new tab
        var newTabHandle = tabService.GenerateHandle();
        // The constructor subscribes to domain and graph configuration events and fills the widget
        // context before the tab is shown.
        var newTabContext = new TabContext(
            domainEventPublisher,
            projectItemHandleService,
            tabService,
            newTabHandle,
            projectItemHandle,
            widgetContext,
            updateGraphConfigsAction,
            tabContextLogger
            );
        var tabVm = new TabViewModel(
            tabService, widgetVm, newTabContext, newTabHandle, buttonViewModelFactory, _getTabIcon(widgetContext));
        // Registering the tab also makes it the current tab, which raises CurrentTabChanged.
        tabService.AddTab(newTabHandle, newTabContext, tabVm);

        return newTabContext;
    }

}

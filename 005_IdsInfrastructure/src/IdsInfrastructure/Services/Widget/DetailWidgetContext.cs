/*
 * A SummaryWidgetContext that passes its four dependencies to the base unchanged. Its only
 * difference is that ReplacesItemInContext returns true; what that changes is decided in the base
 * class.
 */
using WellaRia.Entities;
using WellaRia.Services.ProjectItem;
using Microsoft.Extensions.Logging;

namespace IdsInfrastructure.Services.Widget;

public class DetailWidgetContext : SummaryWidgetContext
{
    public DetailWidgetContext(
        IProjectItemHandleService projectItemHandleService, 
        IProjectItemNameService projectItemNameService, 
        ProjectItemSummaryStatsDataService summaryStatsDataService, 
        ILogger<DetailWidgetContext> logger
    ) : base(projectItemHandleService, projectItemNameService, summaryStatsDataService, logger)
    {
    }

    protected override bool ReplacesItemInContext => true;
}

/*
 * A summary-statistics widget context that uses the summary base behaviour with replacement turned
 * off. While an item is in context, support checks reject every other item until that item is
 * removed or the context is cleared.
 */
using WellaRia.Services.ProjectItem;
using Microsoft.Extensions.Logging;

namespace IdsInfrastructure.Services.Widget
{
    public class SummaryStatsWidgetContext : SummaryWidgetContext
    {
        public SummaryStatsWidgetContext(IProjectItemHandleService projectItemHandleService, IProjectItemNameService projectItemNameService, ProjectItemSummaryStatsDataService summaryStatsDataService, ILogger<SummaryStatsWidgetContext> logger) 
            : base(projectItemHandleService, projectItemNameService, summaryStatsDataService, logger)
        {
        }

        protected override bool ReplacesItemInContext => false;
    }
}

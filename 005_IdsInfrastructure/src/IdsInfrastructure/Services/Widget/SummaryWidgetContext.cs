/*
 * Base for widgets that summarise one project item at a time. Through its own methods the context
 * keeps at most one handle. Adding an item clears the previous one, resets the summary data
 * service, sets the title to the item's resolved name and lets the item accept the service.
 * Subclasses decide through ReplacesItemInContext whether a new item may displace the current one,
 * and support checks always reject measurements. Unlike the scatter-plot context, no lock is taken
 * here.
 */
using WellaRia.Entities;
using WellaRia.Entities.Measurements;
using WellaRia.Other.Widgets;
using WellaRia.Services.ProjectItem;
using WellaRia.ValueObjects;
using Microsoft.Extensions.Logging;

namespace IdsInfrastructure.Services.Widget
{
    public abstract class SummaryWidgetContext : ISummaryWidgetContext
    {
        /// <summary>
        /// When false, support checks reject any item while one is already in context; when true, a
        /// new item may replace it.
        /// </summary>
        protected abstract bool ReplacesItemInContext {get;}
        private readonly IProjectItemHandleService _projectItemHandleService;
        private readonly IProjectItemNameService _projectItemNameService;
        private readonly ISummaryGroupDataService _summaryGroupDataService;
        private readonly ILogger _logger;
        
        protected SummaryWidgetContext(IProjectItemHandleService projectItemHandleService, IProjectItemNameService projectItemNameService, ISummaryGroupDataService summaryGroupDataService, ILogger logger)
        {
            _projectItemHandleService = projectItemHandleService;
            _projectItemNameService = projectItemNameService;
            _summaryGroupDataService = summaryGroupDataService;
            _logger = logger;
            ProjectItemsInContext = [];
            WidgetTitle = string.Empty;
        }
        
        public event EventHandler? WidgetContextUpdated;

        public List<ProjectItemHandle> ProjectItemsInContext { get; }

        /// <summary>
        /// Asks the data service on every access, so the groups always reflect the item that was
        /// last added.
        /// </summary>
        public IReadOnlyList<SummaryGroup> SummaryGroups => _summaryGroupDataService.GetSummaryGroups();

        public string WidgetTitle { get; private set; }

        /// <summary>
        /// Adds without any support check, so it replaces the current item and accepts a
        /// measurement whatever ReplacesItemInContext says. TryAddProjectItemToContext applies
        /// those rules.
        /// </summary>
        public void AddProjectItemToContext(ProjectItemHandle projectItemHandle)
        {
            var iProjectItem = _projectItemHandleService.ResolveHandle(projectItemHandle);
            _addProjectItemToContext(projectItemHandle, iProjectItem);
        }

        /// <summary>
        /// Returns false and changes nothing when the item is unsupported. For example, with one
        /// item in context and ReplacesItemInContext false, a second add returns false and the
        /// first item stays.
        /// </summary>
        public bool TryAddProjectItemToContext(ProjectItemHandle projectItemHandle)
        {
            var iProjectItem = _projectItemHandleService.ResolveHandle(projectItemHandle);
            if (!_supportsProjectItem(iProjectItem))
            {
                return false;
            }

            _addProjectItemToContext(projectItemHandle, iProjectItem);
            return true;
        }

        /// <summary>
        /// A handle that cannot be resolved gives false instead of the exception that ResolveHandle
        /// could raise.
        /// </summary>
        public bool SupportsProjectItem(ProjectItemHandle projectItemHandle)
        {
            return _projectItemHandleService.TryResolveHandle(projectItemHandle, out var iProjectItem) &&
                   _supportsProjectItem(iProjectItem);
        }

        private bool _supportsProjectItem(IProjectItem projectItem)
        {
            if (ProjectItemsInContext.Any() && !ReplacesItemInContext)
            {
                return false;
            }
            return !(projectItem is Measurement);
        }

        private void _addProjectItemToContext(ProjectItemHandle projectItemHandle,IProjectItem projectItem)
        {
            _logger.LogDebug("Adding project item to widget context...");
            // The list and the data service are cleared first, so the context ends up holding
            // exactly the new handle and only that item's summary data.
            ProjectItemsInContext.Clear();
            _summaryGroupDataService.Reset();
            ProjectItemsInContext.Add(projectItemHandle);
            WidgetTitle = _projectItemNameService.ResolveItemName(projectItem);
            projectItem.Accept(_summaryGroupDataService);
            _logger.LogDebug("Widget context updated.");
            WidgetContextUpdated?.Invoke(this, EventArgs.Empty);
        }

        public void RemoveProjectItemFromContext(ProjectItemHandle projectItemHandle)
        {
            // A handle that is not in context is ignored and raises no event.
            if (ProjectItemsInContext.Contains(projectItemHandle))
            {
                Clear();
            }
        }

        public void Clear()
        {
            _logger.LogDebug("Clearing widget context...");
            ProjectItemsInContext.Clear();
            _summaryGroupDataService.Reset();
            _logger.LogDebug("Widget context cleared.");
            WidgetContextUpdated?.Invoke(this, EventArgs.Empty);
        }
    }
}

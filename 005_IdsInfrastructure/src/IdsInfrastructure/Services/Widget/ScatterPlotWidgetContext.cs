/*
 * Holds the project items shown on one scatter-plot widget and keeps the scatter-plot data service
 * in step with them. Adding an item records its handle and lets the resolved item accept the data
 * service, and removing an item drops it from both. A configuration update rebuilds all data by
 * resetting the service and re-adding every item under the new settings. A reader-writer lock
 * guards the item list and the data service: getters take the read lock and return copies, while
 * mutators take the write lock. WidgetContextUpdated is raised after that lock is released.
 */
using WellaRia.Other.Widgets;
using WellaRia.Services.ProjectItem;
using WellaRia.ValueObjects;
using IdsInfrastructure.DataStructures.Widgets.Graphing;
using IdsInfrastructure.Services.Widget.Graphing;
using Microsoft.Extensions.Logging;

namespace IdsInfrastructure.Services.Widget
{
    public class ScatterPlotWidgetContext : IGraphWidgetContext
    {
        private readonly IProjectItemHandleService _projectItemHandleService;
        private readonly ProjectItemScatterPlotDataService _graphDataService;
        private readonly IGraphConfigurationService _graphConfigurationService;
        private readonly ILogger<ScatterPlotWidgetContext> _logger;

        /// <summary>
        /// Handles are kept in the order they were added, and List.Add does not reject duplicates,
        /// so adding the same handle twice lists it twice.
        /// </summary>
        private readonly List<ProjectItemHandle> _projectItemsInContext;
        /// <summary>
        /// A ReaderWriterLockSlim created this way does not allow recursion, so the private helpers
        /// below must run only while the caller already holds the write lock and must never try to
        /// take it again.
        /// </summary>
        private readonly ReaderWriterLockSlim _lock;

        public ScatterPlotWidgetContext(IProjectItemHandleService projectItemHandleService,
            ProjectItemScatterPlotDataService graphDataService,
            IGraphConfigurationService graphConfigurationService,
            ScatterPlotConfiguration scatterPlotConfiguration,
            ILogger<ScatterPlotWidgetContext> logger)
        {
            _projectItemHandleService = projectItemHandleService;
            _graphDataService = graphDataService;
            _graphConfigurationService = graphConfigurationService;
            _logger = logger;
            _projectItemsInContext = [];
            _lock = new ReaderWriterLockSlim();
            ScatterPlotConfiguration = scatterPlotConfiguration;
        }

        /// <summary>
        /// Runs only under the write lock. It records the handle first, then resolves it to the
        /// project item and passes the data service to the item's Accept.
        /// </summary>
        private void _addProjectItemToContext(ProjectItemHandle projectItemHandle)
        {
            _projectItemsInContext.Add(projectItemHandle);
            var iProjectItem = _projectItemHandleService.ResolveHandle(projectItemHandle);
            iProjectItem.Accept(_graphDataService);
        }

        /// <summary>
        /// Runs only under the write lock. It drops the item's data from the service, then removes
        /// the first matching handle from the list.
        /// </summary>
        private void _removeProjectItemFromContext(ProjectItemHandle projectItemHandle)
        {
            _graphDataService.Remove(projectItemHandle);
            _projectItemsInContext.Remove(projectItemHandle);
        }

        public event EventHandler? WidgetContextUpdated;

        public ScatterPlotConfiguration ScatterPlotConfiguration { get; private set; }

        /// <summary>
        /// Returns a copy taken under the read lock, so callers can enumerate it while other
        /// threads add or remove items.
        /// </summary>
        public List<GraphData> GraphData {
            get
            {
                _lock.EnterReadLock();
                try
                {
                    return [.. _graphDataService.ProjectItemGraphData];
                }
                finally
                {
                    _lock.ExitReadLock();
                }
            }
        }

        public List<ProjectItemHandle> ProjectItemsInContext
        {
            get
            {
                _lock.EnterReadLock();
                try
                {
                    // A copy is returned so that callers cannot change the guarded list without
                    // going through the lock.
                    return [.. _projectItemsInContext];
                }
                finally
                {
                    _lock.ExitReadLock();
                }
            }
        }

        public void AddProjectItemToContext(ProjectItemHandle projectItemHandle)
        {
            // The message is logged before the lock is taken, so it reports the plot type of the
            // configuration in effect at that moment.
            _logger.LogDebug($"Adding Project Item to {ScatterPlotConfiguration.ScatterPlotType} Widget context...");
            _lock.EnterWriteLock();
            try
            {
                _addProjectItemToContext(projectItemHandle);
            }
            finally
            {
                _lock.ExitWriteLock();
            }
            _logger.LogDebug("Scatter Plot Widget context updated.");
            // The event fires after the write lock is released. Handlers that read GraphData or
            // ProjectItemsInContext on the same thread can then take the read lock without a
            // lock-recursion error.
            WidgetContextUpdated?.Invoke(this, EventArgs.Empty);
        }

        public void RemoveProjectItemFromContext(ProjectItemHandle projectItemHandle)
        {
            _logger.LogDebug($"Removing Project Item from {ScatterPlotConfiguration.ScatterPlotType} Widget context...");
            _lock.EnterWriteLock();
            try
            {
                _removeProjectItemFromContext(projectItemHandle);
            }
            finally
            {
                _lock.ExitWriteLock();
            }
            _logger.LogDebug("Scatter Plot Widget context updated.");
            WidgetContextUpdated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Reads the data service's flag under the read lock, so it cannot interleave with a
        /// configuration update that is swapping the service's configuration.
        /// </summary>
        public bool SupportsRecordings
        {
            get
            {
                _lock.EnterReadLock();
                try
                {
                    return _graphDataService.RecordingsSupported;
                }
                finally
                {
                    _lock.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// A handle that cannot be resolved gives false rather than throwing. A resolvable handle
        /// is judged by the data service's own rule, not by whether it is already in context.
        /// </summary>
        public bool SupportsProjectItem(ProjectItemHandle projectItemHandle)
        {
            _lock.EnterReadLock();
            try
            {
                if (_projectItemHandleService.TryResolveHandle(projectItemHandle, out var iProjectItem))
                {
                    return _graphDataService.ProjectItemSupported(iProjectItem);
                }
                return false;
            }
            finally
            {
                _lock.ExitReadLock();
            }
        }

        /// <summary>
        /// Resetting the data service and clearing the list happen under one write lock, so readers
        /// never see the data and the handles out of step.
        /// </summary>
        public void Clear()
        {
            _logger.LogDebug($"{ScatterPlotConfiguration.ScatterPlotType} Plot Widget context...");
            _lock.EnterWriteLock();
            try
            {
                _graphDataService.Reset();
                _projectItemsInContext.Clear();
            }
            finally
            {
                _lock.ExitWriteLock();
            }

            _logger.LogDebug($"{ScatterPlotConfiguration.ScatterPlotType} Widget context cleared.");
            WidgetContextUpdated?.Invoke(this, EventArgs.Empty);
        }

        public string WidgetTitle => ScatterPlotConfiguration.Title;

        /// <summary>
        /// The incoming configuration is first passed to the configuration service, which updates
        /// its particle-size unit label. That returned configuration is the one stored by both the
        /// data service and this context.
        /// </summary>
        public void UpdateScatterPlotConfiguration(ScatterPlotConfiguration scatterPlotConfiugration)
        {
            // Logged before the update, so it names the plot type of the old configuration.
            _logger.LogDebug($"Updating {ScatterPlotConfiguration.ScatterPlotType} Widget configuration...");
            _lock.EnterWriteLock();
            try
            {
                var updatedconfig = _graphConfigurationService.UpdateScatterPlotConfigurationParticleSizeUnitLabel(scatterPlotConfiugration);
                _graphDataService.UpdateConfiguration(updatedconfig);
                ScatterPlotConfiguration = updatedconfig;

                // The handles are copied before the list is cleared, then re-added in their
                // original order so every item's data is rebuilt under the new configuration. With
                // three items in context, the service is reset once and Accept runs three times.
                var projectItemsInContext = _projectItemsInContext.ToList();
                _graphDataService.Reset();
                _projectItemsInContext.Clear();
                foreach (var handle in projectItemsInContext)
                {
                    _addProjectItemToContext(handle);
                }
            }
            finally
            {
                _lock.ExitWriteLock();
            }
            _logger.LogDebug("Scatter Plot Widget configuration updated.");
            WidgetContextUpdated?.Invoke(this, EventArgs.Empty);
        }
    }
}

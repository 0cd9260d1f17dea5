/*
 * Holds the state of a blockade summary widget: the selected project items, the current
 * configuration and the title. It hands data work to a BlockadeSummaryDataService. Adding an item
 * resolves its handle and has the item Accept the data service, while removing or clearing asks
 * the service to drop data. One reader-writer lock guards every member shown here, and
 * WidgetContextUpdated is raised only after the lock is released, so handlers can call back into
 * the read methods.
 */
using System.Diagnostics.CodeAnalysis;
using WellaRia.Other.Widgets;
using WellaRia.Services.ProjectItem;
using WellaRia.ValueObjects;
using Microsoft.Extensions.Logging;

namespace IdsInfrastructure.Services.Widget;

public class BlockadeSummaryWidgetContext(
    ILogger<BlockadeSummaryWidgetContext> logger,
    BlockadeSummaryDataService particleSummaryDataService,
    IProjectItemHandleService projectItemHandleService,
    BlockadeSummaryConfiguration blockadeSummaryConfiguration,
    IProjectItemNameService projectItemNameService) : IWidgetContext
{
    /// <summary>
    /// Created with the default no-recursion policy, so a thread that already holds it cannot enter
    /// it again; this is why events fire only after release.
    /// </summary>
    private ReaderWriterLockSlim _lock = new();
    private BlockadeSummaryConfiguration _blockadeSummaryConfiguration = blockadeSummaryConfiguration;
    /// <summary>
    /// Items are kept in the order added; after a removal, the last one supplies the widget title.
    /// </summary>
    public List<ProjectItemHandle> ProjectItemsInContext { get; } = new List<ProjectItemHandle>();

    public string WidgetTitle { get; private set; } = string.Empty;

    public BlockadeSummaryConfiguration BlockadeSummaryConfiguration
    {
        get
        {
            _lock.EnterReadLock();
            try
            {
                return _blockadeSummaryConfiguration;
            }
            finally
            {
                _lock.ExitReadLock();
            }
        }
    }

    public event EventHandler? WidgetContextUpdated;
    public void AddProjectItemToContext(ProjectItemHandle projectItemHandle)
    {
        _lock.EnterWriteLock();
        try
        {
            logger.LogDebug("Adding selected Project Item to Particle Summary Widget context.");
            ProjectItemsInContext.Add(projectItemHandle);
            var item = projectItemHandleService.ResolveHandle(projectItemHandle);
            // Each add renames the widget after the item just added.
            WidgetTitle = projectItemNameService.ResolveItemName(item);
            item.Accept(particleSummaryDataService);
            logger.LogDebug("Particle Summary Widget context updated");
        }
        finally
        {
            _lock.ExitWriteLock();
        }
        
        WidgetContextUpdated?.Invoke(this, new EventArgs());
    }

    public void RemoveProjectItemFromContext(ProjectItemHandle projectItemHandle)
    {
        _lock.EnterWriteLock();
        try
        {
            logger.LogDebug("Removing selected Project Item from Particle Summary Widget context.");
            ProjectItemsInContext.Remove(projectItemHandle);
            // After a removal the title falls back to the last remaining item (index ^1), or to
            // empty when none remain. For example, removing B from [A, B] leaves the title naming
            // A.
            WidgetTitle = ProjectItemsInContext.Count > 0 ? projectItemNameService.ResolveItemName(
                projectItemHandleService.ResolveHandle(ProjectItemsInContext[^1])
            ) : string.Empty;
            particleSummaryDataService.Remove(projectItemHandle);
            logger.LogDebug("Particle Summary Widget context updated");
        }
        finally
        {
            _lock.ExitWriteLock();
        }
        
        WidgetContextUpdated?.Invoke(this, new EventArgs());
    }

    public void Clear()
    {
        _lock.EnterWriteLock();
        try
        {
            logger.LogDebug("Clearing Particle Summary Widget context.");
            ProjectItemsInContext.Clear();
            particleSummaryDataService.Reset();
        }
        finally
        {
            _lock.ExitWriteLock();   
        }
        
        WidgetContextUpdated?.Invoke(this, new EventArgs());
    }

    public bool SupportsProjectItem(ProjectItemHandle projectItemHandle)
    {
        _lock.EnterReadLock();
        try
        {
            // The && short-circuits, so the data service is asked only about handles that resolve
            // to an item.
            return projectItemHandleService.TryResolveHandle(projectItemHandle, out var item) && particleSummaryDataService.ProjectItemSupported(item);
        }
        finally
        {
            _lock.ExitReadLock();
        }
    }

    public void UpdateConfiguration(BlockadeSummaryConfiguration blockadeSummaryConfiguration)
    {
        _lock.EnterWriteLock();
        try
        {
            // The data service is updated first; if it throws, the stored configuration keeps its
            // old value and no event is raised.
            particleSummaryDataService.UpdateConfiguration(blockadeSummaryConfiguration);
            _blockadeSummaryConfiguration = blockadeSummaryConfiguration;
        }
        finally
        {
            _lock.ExitWriteLock();
        }
        WidgetContextUpdated?.Invoke(this, new EventArgs());
    }

    public IReadOnlyList<BlockadeSummary> GetCurrentPage()
    {
        _lock.EnterReadLock();
        try
        {
            return particleSummaryDataService.GetCurrentPageResults();
        }
        finally
        {
            _lock.ExitReadLock();
        }
    }

    public int GetTotalPageCount()
    {
        _lock.EnterReadLock();
        try
        {
            return particleSummaryDataService.GetTotalPageCount();
        }
        finally
        {
            _lock.ExitReadLock();
        }
    }

    public async Task ExportToCsvAsync(string targetPath)
    {
        _lock.EnterReadLock();
        Func<string,Task> exportToCsv;
        try
        {
            // Only preparing the export runs under the read lock. The returned delegate writes the
            // file after release, so slow file output does not block writers.
            exportToCsv = particleSummaryDataService.PrepareCsvExport();
        }
        finally
        {
            _lock.ExitReadLock();       
        }
        
        await exportToCsv(targetPath);
    }
}

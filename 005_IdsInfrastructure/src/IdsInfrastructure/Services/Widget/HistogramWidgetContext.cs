/*
 * Keeps the set of project items shown in one histogram widget and drives a histogram data service
 * that holds the binned data. Every read and change goes through a reader-writer lock. Getters
 * hand out copies, and the update event is raised only after the write lock is released and only
 * when the change succeeded. When automatic bin sizing is on, each item gets a bin size estimate,
 * and the estimates are merged into one shared bin size. A change to that size resets the data
 * service and re-bins every item, while an unchanged size lets new items be binned on their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using WellaRia.Entities;
using WellaRia.Other.Widgets;
using WellaRia.Services.Projects;
using WellaRia.Services.ProjectItem;
using WellaRia.Services.Widgets;
using WellaRia.ValueObjects;
using IdsInfrastructure.DataStructures.Widgets.Graphing;
using IdsInfrastructure.Services.Widget.Graphing;
using Microsoft.Extensions.Logging;

namespace IdsInfrastructure.Services.Widget;

public class HistogramWidgetContext : IGraphWidgetContext
{
    private IGraphConfigurationService _graphConfigurationService;
    private IProjectItemHandleService _projectItemHandleService;
    private ProjectItemHistogramDataService _graphDataService;
    private readonly ILogger<HistogramWidgetContext> _logger;

    private List<ProjectItemHandle> _projectItemsInContext;
    /// <summary>
    /// Holds an estimate for each handle only while AutomaticBinSize is on. Add, remove, clear and
    /// configuration updates keep it in step with _projectItemsInContext.
    /// </summary>
    private readonly Dictionary<ProjectItemHandle, AutomaticBinSizeEstimate?> _automaticBinSizes;
    /// <summary>
    /// Guards the handle list, the estimates, HistogramConfiguration and calls into the data
    /// service.
    /// </summary>
    private ReaderWriterLockSlim _lock;
        
    public HistogramConfiguration HistogramConfiguration { get; private set; }

    public List<GraphData> GraphData
    {
        get
        {
            _lock.EnterReadLock();
            try
            {
                // ToList returns a copy, so callers can enumerate it after the read lock is
                // released.
                return _graphDataService.ProjectItemGraphData.ToList();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error occurred while retrieving graph data from histogram widget context.");
                throw;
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
                return _projectItemsInContext.ToList();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error occurred while retrieving project items in histogram widget context.");
                throw;
            }
            finally
            {
                _lock.ExitReadLock();
            }
        }
    }

    public string WidgetTitle => HistogramConfiguration.Title;

    /// <summary>
    /// Raised outside the lock. With the default no-recursion policy of ReaderWriterLockSlim, a
    /// handler that calls a getter while the write lock is held would throw.
    /// </summary>
    public event EventHandler? WidgetContextUpdated;

    public HistogramWidgetContext(IGraphConfigurationService graphConfigurationService, IProjectItemHandleService projectItemHandleService, ProjectItemHistogramDataService graphDataService, HistogramConfiguration histogramConfiguration, ILogger<HistogramWidgetContext> logger)
    {
        _graphConfigurationService = graphConfigurationService;
        _projectItemHandleService = projectItemHandleService;
        _graphDataService = graphDataService;
        _logger = logger;
        _projectItemsInContext = [];
        _automaticBinSizes = new Dictionary<ProjectItemHandle, AutomaticBinSizeEstimate?>();
        _lock = new ReaderWriterLockSlim();
        HistogramConfiguration = histogramConfiguration;
    }

    /// <summary>
    /// Wrapping one handle in an array routes it through the batch path, so it takes one write lock
    /// and raises one event.
    /// </summary>
    public void AddProjectItemToContext(ProjectItemHandle projectItemHandle) => 
        AddProjectItemsToContext(new[] { projectItemHandle });

    public void AddProjectItemsToContext(IEnumerable<ProjectItemHandle> projectItemHandles)
    {
        _logger.LogDebug($"Adding Project Items to {HistogramConfiguration.HistogramType} Widget context...");

        _lock.EnterWriteLock();
        try
        {
            _addProjectItemsToContext(projectItemHandles.ToList());
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error occurred while adding project item to histogram widget context.");
            throw;
        }
        finally
        {
            _lock.ExitWriteLock();
        }

        _logger.LogDebug("Histogram Widget context updated.");
        // If the add throws, the exception is rethrown before this line, so no update event fires.
        WidgetContextUpdated?.Invoke(this, EventArgs.Empty);
    }

    public void RemoveProjectItemFromContext(ProjectItemHandle projectItemHandle)
    {
        _logger.LogDebug($"Removing Project Item from {HistogramConfiguration.HistogramType} Widget context...");

        _lock.EnterWriteLock();
        try
        {
            _removeProjectItemFromContext(projectItemHandle);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error occurred while removing project item to histogram widget context.");
            throw;
        }
        finally
        {
            _lock.ExitWriteLock();
        }

        _logger.LogDebug("Histogram Widget context updated.");
        WidgetContextUpdated?.Invoke(this, EventArgs.Empty);
    }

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

    public bool SupportsProjectItem(ProjectItemHandle projectItemHandle)
    {
        _lock.EnterReadLock();
        try
        {
            // The check returns false for a handle that cannot be resolved, without asking the
            // data service.
            return _projectItemHandleService.TryResolveHandle(projectItemHandle, out var projectItem)
                   && _graphDataService.ProjectItemSupported(projectItem);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error occurred while checking if project item is supported in histogram widget context.");
            throw;
        }
        finally
        {
            _lock.ExitReadLock();
        }
    }

    public void Clear()
    {
        _logger.LogDebug($"Clearing {HistogramConfiguration.HistogramType} Widget context...");
        
        _lock.EnterWriteLock();
        try
        {
            // HistogramConfiguration is left as is, so a bin size chosen automatically earlier
            // survives the clear.
            _graphDataService.Reset();
            _projectItemsInContext.Clear();
            _automaticBinSizes.Clear();
            _logger.LogDebug("Histogram Widget context cleared.");
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error occurred while clearing histogram widget context.");
            throw;
        }
        finally
        {
            _lock.ExitWriteLock();
        }
        WidgetContextUpdated?.Invoke(this, EventArgs.Empty);
    }
    
    public void UpdateHistogramConfiguration(HistogramConfiguration histogramConfiguration)
    {
        _logger.LogDebug($"Updating {HistogramConfiguration.HistogramType} Widget configuration...");
        
        _lock.EnterWriteLock();
        try
        {
            // Each configuration service call returns a new configuration, and the second call
            // starts from the first call's result, so both label updates are kept.
            var updatedHistogramConfiguration = _graphConfigurationService.UpdateHistogramConfigurationParticleSizeUnitLabel(histogramConfiguration);
            updatedHistogramConfiguration = _graphConfigurationService.UpdateHistogramConfigurationYAxisLabel(updatedHistogramConfiguration);
            _graphDataService.UpdateConfiguration(updatedHistogramConfiguration);
            HistogramConfiguration = updatedHistogramConfiguration;

            // Estimates are rebuilt from scratch for every item in context. With automatic sizing
            // off, the dictionary stays empty.
            _automaticBinSizes.Clear();
            if (updatedHistogramConfiguration.AutomaticBinSize)
                foreach (var handle in _projectItemsInContext)
                    _automaticBinSizes[handle] = _graphDataService.AutomaticBinSizeOf(_projectItemHandleService.ResolveHandle(handle));

            _resolveSharedBinSize();
            // Re-binning runs unconditionally, because the new configuration may change binning
            // even when the shared bin size does not.
            _binAllProjectItems();
                
            _logger.LogDebug("Histogram Widget configuration updated.");
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error occurred while updating histogram configuration.");
            throw;
        }
        finally
        {
            _lock.ExitWriteLock();
        }
        WidgetContextUpdated?.Invoke(this, EventArgs.Empty);
    }

    private void _addProjectItemsToContext(IReadOnlyList<ProjectItemHandle> projectItemHandles)
    {
        // AddRange appends handles even if they are already present. The estimate dictionary,
        // keyed by handle, keeps one entry per handle.
        _projectItemsInContext.AddRange(projectItemHandles);

        // resolve once - we need the raw item to bin it and to (optionally) compute the auto baseline
        var resolved = projectItemHandles
            .Select(projectItemHandle => (handle: projectItemHandle, item: _projectItemHandleService.ResolveHandle(projectItemHandle)))
            .ToList();

        var config = HistogramConfiguration;
        // Estimates for the new items go in before the shared size is resolved, so they take part
        // in it.
        if (config.AutomaticBinSize)
            foreach (var (handle, item) in resolved)
                _automaticBinSizes[handle] = _graphDataService.AutomaticBinSizeOf(item);

        // A changed shared size makes existing bins stale, so everything is re-binned, including
        // the new items. Otherwise only the new items are visited and added to the current bins.
        if (_resolveSharedBinSize())
            _binAllProjectItems();
        else
            foreach (var (_, item) in resolved)
                item.Accept(_graphDataService);
    }

    private void _removeProjectItemFromContext(ProjectItemHandle projectItemHandle)
    {
        // List.Remove drops only the first occurrence of the handle.
        _projectItemsInContext.Remove(projectItemHandle);
        _automaticBinSizes.Remove(projectItemHandle);
        _graphDataService.Remove(projectItemHandle);

        // The estimate of the removed item no longer counts. If the shared size moves, the
        // remaining items are re-binned; otherwise their bins stay as they were.
        if (_resolveSharedBinSize())
            _binAllProjectItems();
    }

    // Recomputes the shared bin size from all auto-baselines currently in the context and,
    // if it differs from the configured value, applies it. Returns true when the service's
    // configuration was changed (so the caller knows to re-bin everything).
    private bool _resolveSharedBinSize()
    {
        // A manual bin size is never overridden.
        if (!HistogramConfiguration.AutomaticBinSize)
            return false;

        // When Shared yields no value from the estimates, the current bin size is kept.
        var shared = AutomaticBinSize.Shared(_automaticBinSizes.Values);
        if (!shared.HasValue)
            return false;

        // The shared estimate is fitted to the bin size range the configuration service gives for
        // the current configuration.
        var fitted = AutomaticBinSize.Fit(shared.Value, _graphConfigurationService.GetBinSizeRange(HistogramConfiguration));
        // An unchanged size returns false, so callers skip a full re-bin.
        if (fitted == HistogramConfiguration.BinSize)
            return false;

        // The with expression copies the record with only BinSize replaced. The data service must
        // receive the same copy so its binning uses the new size.
        var updated = HistogramConfiguration with { BinSize = fitted };
        HistogramConfiguration = updated;
        _graphDataService.UpdateConfiguration(updated);
        return true;
    }

    private void _binAllProjectItems()
    {
        // Reset comes first so earlier bins are not counted twice. Each handle is then resolved
        // and visited in list order.
        _graphDataService.Reset();
        foreach (var item in _projectItemsInContext.Select(_projectItemHandleService.ResolveHandle))
            item.Accept(_graphDataService);
    }
}

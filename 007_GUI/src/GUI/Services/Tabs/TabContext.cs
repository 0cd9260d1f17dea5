/*
 * Keeps one tab's set of project items, its widget context and its summary labels in step with
 * each other and with changes elsewhere in the project. The item list is never edited in place:
 * each change builds a new list under a lock and swaps it in, so code that reads it without the
 * lock still sees a whole list. Domain events and graph configuration updates trigger a rebuild on
 * a background thread. Deleting or removing the last item asks the tab service to close the tab.
 * TabContextUpdated is raised after each change. Dispose detaches every subscription made in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WellaRia.DomainEvents.Measurements;
using WellaRia.DomainEvents.Projects;
using WellaRia.DomainEvents.Recordings;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Project;
using WellaRia.Entities.Recordings;
using Domain.Services.DomainEvents;
using Application.Services.Actions.ProjectActions;
using WellaRia.Services;
using WellaRia.Services.ProjectItem;
using WellaRia.ValueObjects;
using IdsInfrastructure;
using IdsInfrastructure.Services.Tabs;
using IdsInfrastructure.Services.Widget;
using Microsoft.Extensions.Logging;

namespace GUI.Services.Tabs;

public class TabContext: ITabContext, IDisposable
{
    /// <summary>
    /// Serialises list swaps, widget context updates and summary rebuilds. Monitor locks are
    /// re-entrant, so _reloadWidgetContext can take it again while a caller already holds it.
    /// </summary>
    private readonly object _lock = new();

    private IDomainEventPublisher _domainEventPublisher;
    private _DomainEventHandler _domainEventHandler;
    private IProjectItemHandleService _projectItemHandleService;
    private ProjectItemGraphConfigurationService _graphConfigurationService;

    private ITabService _tabService;

    private IWidgetContext _widgetContext;
    /// <summary>
    /// Volatile so readers outside the lock get the latest swapped-in list without taking the lock.
    /// </summary>
    private volatile IReadOnlyList<ProjectItemHandle> _projectItemsInContext;
    private TabHandle _tabHandle;


    private readonly ILogger<TabContext> _logger;

    public TabContext(
        IDomainEventPublisher domainEventPublisher,
        IProjectItemHandleService projectItemHandleService,
        ITabService tabService,
        TabHandle tabHandle,
        ProjectItemHandle projectItemHandle,
        IWidgetContext widgetContext,
        ProjectItemGraphConfigurationService updateGraphConfigsAction,
        ILogger<TabContext> logger)
    {
        _logger = logger;
        _domainEventPublisher = domainEventPublisher;
        _projectItemHandleService = projectItemHandleService;
        _widgetContext = widgetContext;

        // A tab always starts with exactly the one item it was opened for.
        _projectItemsInContext = new ProjectItemHandle[] { projectItemHandle };

        _graphConfigurationService = updateGraphConfigsAction;
        _graphConfigurationService.ProjectItemGraphConfigsUpdated += _projectItemGraphConfigsUpdatedEventHandler;

        // A separate nested subscriber object holds the interface implementations, so TabContext
        // itself exposes no HandleEvent methods.
        _domainEventHandler = new(this);
        domainEventPublisher.Subscribe<ProjectItemDeletedEvent>(_domainEventHandler);
        domainEventPublisher.Subscribe<MeasurementSubsetFilterUpdatedEvent>(_domainEventHandler);
        domainEventPublisher.Subscribe<ProjectItemEditedEvent>(_domainEventHandler);
        domainEventPublisher.Subscribe<CalibratedMeasurementFilterUpdatedEvent>(_domainEventHandler);
        domainEventPublisher.Subscribe<RecordingFilterUpdatedEvent>(_domainEventHandler);

        _tabService = tabService;
        _tabHandle = tabHandle;

        TabSummaryItems = new List<string>();
        // Runs on the calling thread, so the widget context and summary labels are filled before
        // the constructor returns.
        _reloadWidgetContext();
    }

    private void _reloadInBackground()
    {
        // Runs on a thread-pool thread, so TabContextUpdated fires off the caller's thread. Any
        // exception is logged here rather than left inside the discarded task.
        Task.Run(() =>
        {
            try
            {
                _reloadWidgetContext();
                TabContextUpdated?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Reloading the tab's widget failed.");
            }
        });
    }

    public IReadOnlyList<ProjectItemHandle> ProjectItemsInContext => _projectItemsInContext;
    public IEnumerable<string> TabSummaryItems { get; private set; }

    public event EventHandler? TabContextUpdated;

    public void AddProjectItemToContext(ProjectItemHandle projectItemHandle)
    {
        lock (_lock)
        {
            _widgetContext.AddProjectItemToContext(projectItemHandle);

            // Copy then append, e.g. [A] plus B gives a new two-slot array [A, B]. Duplicates are
            // not checked, so adding A again gives [A, B, A].
            var currentPis = _projectItemsInContext;
            var index = 0;
            var projectItemHandles = new ProjectItemHandle[1 + currentPis.Count];
            foreach (var projectItem in currentPis)
            {
                projectItemHandles[index] = projectItem;
                index++;
            }
            projectItemHandles[index] = projectItemHandle;
            _projectItemsInContext = projectItemHandles;
            _reloadSummaryItems();
        }

        // Raised outside the lock so handlers never run while the lock is held.
        TabContextUpdated?.Invoke(this, EventArgs.Empty);
    }

    public void RemoveProjectItemFromContext(ProjectItemHandle projectItemHandle)
    {
        bool isEmpty;
        lock (_lock)
        {
            _widgetContext.RemoveProjectItemFromContext(projectItemHandle);
            var projectItemsList = _projectItemsInContext.ToList();
            // List.Remove drops only the first match. If the handle is absent nothing changes, but
            // the emptiness check and the event still run.
            projectItemsList.Remove(projectItemHandle);
            _projectItemsInContext = projectItemsList;
            _reloadSummaryItems();

            // Worked out under the lock and acted on after it, so the tab service call happens
            // without the lock held.
            isEmpty = !_projectItemsInContext.Any();
        }

        _updateAfterRemoval(isEmpty);
    }

    private void _removeDeletedProjectItemFromContext(ProjectItemHandle deletedProjectItemHandle)
    {
        bool isEmpty;
        lock (_lock)
        {
            // Deletions of items this tab doesn't hold are ignored, so neither an event nor a tab
            // close follows.
            if (!_projectItemsInContext.Contains(deletedProjectItemHandle)) return;

            var projectItemsList = _projectItemsInContext.ToList();
            // Besides the deleted item, this also drops any handle that no longer resolves.
            projectItemsList.RemoveAll(projectItemHandle =>
                projectItemHandle.Equals(deletedProjectItemHandle) ||
                !_projectItemHandleService.TryResolveHandle(projectItemHandle, out _)
                );
            _projectItemsInContext = projectItemsList;

            // Rebuilds the widget context from the pruned list instead of removing single items,
            // which also rebuilds the summary labels.
            _reloadWidgetContext();

            isEmpty = !_projectItemsInContext.Any();
        }

        _updateAfterRemoval(isEmpty);
    }

    private void _updateAfterRemoval(bool isEmpty)
    {
        // Once no items remain, the tab is closed through the tab service.
        if (isEmpty)
            _tabService.RemoveTab(_tabHandle);

        TabContextUpdated?.Invoke(this, EventArgs.Empty);
    }

    private void _reloadSummaryItems()
    {
        var summaryItems = new List<string>();
        // Each handle is resolved again on every rebuild. Item types with no case below add no
        // label, so there can be fewer labels than items.
        var projectItems = ProjectItemsInContext
            .Select(pih => _projectItemHandleService.ResolveHandle(pih));
        foreach (var projectItem in projectItems)
        {
            switch (projectItem)
            {
                case Recording recording:
                    summaryItems.Add(recording.GetDisplayName());
                    continue;
                case Measurement measurement:
                    summaryItems.Add(measurement.MeasurementName);
                    continue;
                case CalibratedMeasurement calibratedMeasurement:
                    summaryItems.Add(calibratedMeasurement.Name);
                    continue;
                case MeasurementSubset measurementSubset:
                    summaryItems.Add(measurementSubset.MeasurementSubsetName);
                    continue;
            }
        }

        // A new list is assigned so readers never see a half-filled collection.
        TabSummaryItems = summaryItems;
    }

    public IWidgetContext WidgetContext => _widgetContext;

    private void _reloadWidgetContext()
    {
        lock (_lock)
        {
            // A full clear-and-refill, so the widget context holds exactly the current item list.
            _widgetContext.Clear();

            _widgetContext
                .AddProjectItemsToContext(_projectItemsInContext);

            _reloadSummaryItems();
        }
    }

    private void _projectItemGraphConfigsUpdatedEventHandler(object? sender, EventArgs eventArgs)
    {
        _reloadInBackground();
    }

    public void Dispose()
    {
        // Unsubscribes the same five event types subscribed in the constructor.
        _domainEventPublisher.Unsubscribe<ProjectItemDeletedEvent>(_domainEventHandler);
        _domainEventPublisher.Unsubscribe<MeasurementSubsetFilterUpdatedEvent>(_domainEventHandler);
        _domainEventPublisher.Unsubscribe<ProjectItemEditedEvent>(_domainEventHandler);
        _domainEventPublisher.Unsubscribe<RecordingFilterUpdatedEvent>(_domainEventHandler);
        _domainEventPublisher.Unsubscribe<CalibratedMeasurementFilterUpdatedEvent>(_domainEventHandler);

        // Without this, the graph configuration service would keep this instance reachable and
        // keep triggering reloads.
        _graphConfigurationService.ProjectItemGraphConfigsUpdated -= _projectItemGraphConfigsUpdatedEventHandler;
    }

    private class _DomainEventHandler(TabContext parent)
        : IDomainEventSubscriber<ProjectItemDeletedEvent>,
            IDomainEventSubscriber<MeasurementSubsetFilterUpdatedEvent>,
            IDomainEventSubscriber<ProjectItemEditedEvent>,
            IDomainEventSubscriber<CalibratedMeasurementFilterUpdatedEvent>
            , IDomainEventSubscriber<RecordingFilterUpdatedEvent>
    {
        public void HandleEvent(ProjectItemDeletedEvent domainEvent)
        {
            parent._removeDeletedProjectItemFromContext(domainEvent.DeletedProjectItemHandle);
        }

        public void HandleEvent(MeasurementSubsetFilterUpdatedEvent domainEvent)
        {
            // Builds a handle from the type and id, so the lookup relies on ProjectItemHandle
            // equality and not on reference identity.
            var pih = new ProjectItemHandle(typeof(MeasurementSubset), domainEvent.MeasurementSubsetId);
            if (parent.ProjectItemsInContext.Contains(pih))
                parent._reloadInBackground();
        }

        public void HandleEvent(ProjectItemEditedEvent domainEvent)
        {
            // Reloads on every edit, whether or not the edited item is in this tab.
            parent._reloadInBackground();
        }

        public void HandleEvent(CalibratedMeasurementFilterUpdatedEvent domainEvent)
        {
            var projectItemsInContext = parent.ProjectItemsInContext;
            // Reloads if any measurement subset is in the tab, whichever one it is, or if the
            // updated calibrated measurement itself is.
            if (projectItemsInContext.Any(pi => pi.ProjectItemType == typeof(MeasurementSubset))
                || projectItemsInContext.Contains(domainEvent.CalibratedMeasurementHandle))
                parent._reloadInBackground();
        }

        public void HandleEvent(RecordingFilterUpdatedEvent domainEvent)
        {
            if (parent.ProjectItemsInContext.Contains(domainEvent.RecordingProjectItemHandle))
                parent._reloadInBackground();
        }
    }
}

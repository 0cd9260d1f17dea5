/*
 * Plots newly imported project items as they become ready. The constructor subscribes a nested
 * handler to the ready-to-plot event. That handler runs _plotProjectItem on the UI synchronization
 * context. For each import session, the first event picks a tab: the session's chosen target tab
 * if it accepts the item, otherwise a new default scatter plot. Later events of that session are
 * added to the same tab. The session number and session tab are the only mutable state, and they
 * are touched only inside that UI callback.
 */
using Avalonia.Controls;
using Domain.Services.DomainEvents;
using GUI.Services.Tabs;
using WellaRia.DomainEvents.Projects;
using WellaRia.Other.Widgets;
using WellaRia.Services;
using WellaRia.ValueObjects;
using IdsInfrastructure.Services.ProjectItems;
using IdsInfrastructure.Services.Tabs;
using IdsInfrastructure.Services.Widget;
using Microsoft.Extensions.Logging;

namespace GUI.Services.Project;

public class ProjectDisplayService : IProjectDisplayService
{
    private readonly IDomainEventPublisher _domainEventPublisher;
    private readonly IGraphConfigurationService _graphConfigurationService;
    private readonly Application.Services.Actions.ProjectItemActions.IWidgetDisplayService _widgetDisplayService;
    private readonly ITabDisplayService _tabService;
    private readonly IWidgetContextFactory _widgetContextFactory;
    private readonly IImportPlotTargets _importPlotTargets;
    /// <summary>
    /// Send is synchronous, so the publishing thread waits until plotting has finished on the UI
    /// thread.
    /// </summary>
    private readonly SynchronizationContext _uiSynchronizationContext;
    private readonly ILogger<ProjectDisplayService> _logger;

    /// <summary>
    /// Highest session number seen so far; it starts at 0, so an event with session 0 or lower
    /// never opens a session and goes straight to the else branch.
    /// </summary>
    private int _importSession;
    /// <summary>
    /// Tab that receives the rest of the current session's items; null until a tab has been chosen.
    /// </summary>
    private TabHandle? _importSessionTabHandle;

    public event EventHandler<ProjectItemHandle?>? ProjectItemContextButtonChanged;

    public ProjectDisplayService(
        IDomainEventPublisher domainEventPublisher,
        IGraphConfigurationService graphConfigurationService,
        Application.Services.Actions.ProjectItemActions.IWidgetDisplayService widgetDisplayService,
        ITabDisplayService tabService,
        IWidgetContextFactory widgetContextFactory,
        IImportPlotTargets importPlotTargets,
        SynchronizationContext uiSynchronizationContext,
        ILogger<ProjectDisplayService> logger)
    {
        _domainEventPublisher = domainEventPublisher;
        _graphConfigurationService = graphConfigurationService;
        _widgetDisplayService = widgetDisplayService;
        _tabService = tabService;
        _widgetContextFactory = widgetContextFactory;
        _importPlotTargets = importPlotTargets;
        _uiSynchronizationContext = uiSynchronizationContext;
        _logger = logger;

        var domainEventHandler = new _domainEventHandler(this);
        _domainEventPublisher.Subscribe<ProjectItemReadyToPlotEvent>(domainEventHandler);
    }

    private class _domainEventHandler : IDomainEventSubscriber<ProjectItemReadyToPlotEvent>
    {
        private readonly ProjectDisplayService _parent;

        public _domainEventHandler(ProjectDisplayService parent)
        {
            _parent = parent;
        }

        public void HandleEvent(ProjectItemReadyToPlotEvent domainEvent)
        {
            // Marshals to the UI thread because the tab and widget services are driven from there.
            _parent._uiSynchronizationContext.Send(_ => _parent._plotProjectItem(domainEvent), null);
        }
    }

    private void _plotProjectItem(ProjectItemReadyToPlotEvent domainEvent)
    {
        try
        {
            // Session gating only happens here, on the first event (per import run).
            if (domainEvent.ImportSession > _importSession)
            {
                // Both fields are reset before any attempt, so a failed attempt never leaves the
                // previous session's tab in place.
                _importSession = domainEvent.ImportSession;
                _importSessionTabHandle = null;

                // The checks short-circuit: a target tab must exist for this session, still be
                // open, and accept the item; bringToFront makes it the current tab.
                if (_importPlotTargets.TryTakeTargetTab(domainEvent.ImportSession, out var chosenTab)
                    && _tabService.IsTabOpen(chosenTab)
                    && _tryAddToImportTab(chosenTab, domainEvent.ItemHandle, true))
                {
                    _importSessionTabHandle = chosenTab;
                    return;
                }

                // No target tab, not open and item not supported
                // Create a scatter plot tab for this import session and add the items.
                var defaultConfig = _graphConfigurationService.CreateDefaultScatterPlotConfiguration(ScatterPlotType.BlockadeFwhmVsMagnitude);
                var scatterPlotWidgetContext = _widgetContextFactory.CreateScatterPlotWidgetContext(defaultConfig);

                _widgetDisplayService.DisplayWidget(scatterPlotWidgetContext, domainEvent.ItemHandle);
                // Reads CurrentTab right after DisplayWidget, so this relies on the order of the
                // two calls.
                _importSessionTabHandle = _tabService.CurrentTab;
            }
            else
            {
                // An event from the same or an older session is dropped if there is no session tab
                // or it has been closed.
                if (_importSessionTabHandle is TabHandle importTabHandle
                    && _tabService.IsTabOpen(importTabHandle))
                {
                    // The result is ignored, so an unsupported item is simply not plotted.
                    _tryAddToImportTab(importTabHandle, domainEvent.ItemHandle);
                }
            }
        }
        catch (Exception e)
        {
            // Logged and swallowed, so no exception escapes back through Send to the publisher.
            _logger.LogError(e, "Plotting a newly imported project item failed.");
        }
    }

    /// <summary>
    /// Returns false without changing anything when the tab's widget rejects the item; otherwise
    /// adds the item and refreshes the tab if it is visible.
    /// </summary>
    private bool _tryAddToImportTab(TabHandle importTabHandle, ProjectItemHandle itemHandle, bool bringToFront = false)
    {
        var existingTab = _tabService.GetTabContext(importTabHandle);

        if (!existingTab.WidgetContext.SupportsProjectItem(itemHandle))
        {
            return false;
        }

        if (bringToFront && _tabService.CurrentTab != importTabHandle)
        {
            _tabService.CurrentTab = importTabHandle;
        }

        existingTab.AddProjectItemToContext(itemHandle);

        // A background tab gets the item without a reload; it is only redrawn when it is current.
        if (_tabService.CurrentTab == importTabHandle)
        {
            _tabService.ReloadCurrentTab();
        }

        return true;
    }

    public void ProjectItemContextButtonNeedsUpdate(ProjectItemHandle? item)
    {
        ProjectItemContextButtonChanged?.Invoke(this, item);
    }
}

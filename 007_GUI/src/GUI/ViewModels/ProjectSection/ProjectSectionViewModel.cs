/*
 * Keeps the project panel's state for the UI: the project name and open flag, four lists of item
 * view models, and a details widget for the selected item. Domain events and selection changes may
 * arrive on any thread, and every change to bound state is posted to the UI synchronization
 * context. Item lists are rebuilt off that context and then swapped in. Request counters throw
 * away results that a newer reload or a project close has superseded. Detail loads are serialized
 * by a semaphore, and only the newest one updates the busy and visibility flags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Application.Services.Actions.ProjectActions;
using GUI.Services.ProjectItemVmFactories;
using Domain.Services.DomainEvents;
using WellaRia.Entities;
using WellaRia.Services.Projects;
using WellaRia.ValueObjects;
using IdsInfrastructure.Services.ProjectItems;
using IdsInfrastructure.Services.Widget;
using WellaRia.DomainEvents.Measurements;
using WellaRia.DomainEvents.Projects;
using WellaRia.DomainEvents.Recordings;
using WellaRia.Services;
using WellaRia.Entities.Project;
using Microsoft.Extensions.Logging;
using GUI.ViewModels.ProjectItems;
using GUI.Services;
using GUI.Services.ActionButtonFactories;

namespace GUI.ViewModels.ProjectSection;

public class ProjectSectionViewModel : INotifyPropertyChanged, IProjectSectionViewModel, IDisposable
{
    public event PropertyChangedEventHandler? PropertyChanged;
    private IDomainEventPublisher _domainEventPublisher;
    /// <summary>
    /// One subscriber object handles every event type. It is kept in a field so that Dispose can
    /// unsubscribe the same instance it subscribed.
    /// </summary>
    private readonly _domainEventsHandler _eventHandler;

    private IProjectSectionItemViewModelFactory _projectSectionItemViewModelFactory;

    private IProjectContext _projectContext;

    private IEditProjectNameAction _editProjectNameAction;

    /// <summary>
    /// Set to true as each details reload starts, and set back to false only when the newest reload
    /// finishes.
    /// </summary>
    private bool _isBusy;
    public bool IsBusy
    {
        get => _isBusy;
        private set
        {
            _isBusy = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsBusy)));
        }
    }

    /// <summary>
    /// True only when the selected item was added to the details context and produced at least one
    /// summary group.
    /// </summary>
    private bool _showDetails;
    public bool ShowDetails
    {
        get => _showDetails;
        private set
        {
            _showDetails = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ShowDetails)));
        }
    }

    /// <summary>
    /// The four lists are null while no project is open. Each reload replaces them as a set and
    /// disposes the item view models shown before.
    /// </summary>
    private IEnumerable<IProjectSectionItemViewModel>? _calibrationRecordings;
    public IEnumerable<IProjectSectionItemViewModel>? CalibrationRecordings
    {
        get => _calibrationRecordings;
        private set
        {
            _calibrationRecordings = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CalibrationRecordings)));
        }
    }

    private IEnumerable<IProjectSectionItemViewModel>? _sampleRecordings;
    public IEnumerable<IProjectSectionItemViewModel>? SampleRecordings
    {
        get => _sampleRecordings;
        private set
        {
            _sampleRecordings = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SampleRecordings)));
        }
    }

    private IEnumerable<IProjectSectionItemViewModel>? _calibrationMeasurements;
    public IEnumerable<IProjectSectionItemViewModel>? CalibrationMeasurements
    {
        get => _calibrationMeasurements;
        private set
        {
            _calibrationMeasurements = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CalibrationMeasurements)));
        }
    }
    private IEnumerable<IProjectSectionItemViewModel>? _calibratedMeasurements;
    public IEnumerable<IProjectSectionItemViewModel>? CalibratedMeasurements
    {
        get => _calibratedMeasurements;
        private set
        {
            _calibratedMeasurements = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CalibratedMeasurements)));
        }
    }

    public IButtonViewModel OpenProjectButton { get; }
    public ICommand EditProjectNameCommand { get; }

    /// <summary>
    /// After a ProjectModifiedEvent this holds the context name with a leading "*", and
    /// ProjectSavedEvent restores the plain name. It is "" after a close.
    /// </summary>
    public string? ProjectName { get; private set; }
    public bool ProjectOpen { get; private set; }

    public DetailsWidgetViewModel DetailsWidgetViewModel { get; private set; }

    public ProjectSectionViewModel(
        IDomainEventPublisher domainEventPublisher,
        IProjectSectionItemViewModelFactory projectSectionItemViewModelFactory,
        IProjectContext projectContext,
        IEditProjectNameAction editProjectNameAction,
        IRibbonButtonFactory ribbonButtonFactory,
        ISelectedProjectItemService selectedProjectItemService,
        IWidgetContextFactory widgetContextFactory,
        IClipboardService clipboardService,
        SynchronizationContext uiSynchronizationContext,
        ILogger<ProjectSectionViewModel> logger)
    {
        _domainEventPublisher = domainEventPublisher;
        _projectSectionItemViewModelFactory = projectSectionItemViewModelFactory;
        _projectContext = projectContext;
        _editProjectNameAction = editProjectNameAction;
        _selectedProjectItemService = selectedProjectItemService;
        _uiSynchronizationContext = uiSynchronizationContext;
        _logger = logger;

        OpenProjectButton = ribbonButtonFactory.CreateOpenProjectActionButtonViewModel();
        EditProjectNameCommand = ReactiveUI.ReactiveCommand.CreateFromTask(editProjectNameAction.ExecuteAsync); // ProjectActionCommand never re-queries CanExecute: the button stayed disabled after a project opened
        // The details widget shares the UI context, so the background detail loader and the widget
        // work on the same widget context object.
        DetailsWidgetViewModel = new DetailsWidgetViewModel(widgetContextFactory.CreateDetailWidgetContext(), "Details",
            uiSynchronizationContext, clipboardService);

        // The handler is created before any subscription so that every HandleEvent overload can
        // reach this instance through its parent field.
        _eventHandler = new _domainEventsHandler(this);
        _domainEventPublisher.Subscribe<ProjectOpenedEvent>(_eventHandler);
        _domainEventPublisher.Subscribe<ProjectClosedEvent>(_eventHandler);
        _domainEventPublisher.Subscribe<ProjectItemDeletedEvent>(_eventHandler);
        _domainEventPublisher.Subscribe<ProjectItemCreatedEvent>(_eventHandler);
        _domainEventPublisher.Subscribe<RecordingFilterUpdatedEvent>(_eventHandler);
        _domainEventPublisher.Subscribe<CalibratedMeasurementFilterUpdatedEvent>(_eventHandler);
        _domainEventPublisher.Subscribe<MeasurementSubsetFilterUpdatedEvent>(_eventHandler);
        _domainEventPublisher.Subscribe<ProjectItemEditedEvent>(_eventHandler);
        _domainEventPublisher.Subscribe<ProjectModifiedEvent>(_eventHandler);
        _domainEventPublisher.Subscribe<ProjectSavedEvent>(_eventHandler);
        _domainEventPublisher.Subscribe<RecordingsReorderedEvent>(_eventHandler);

        // Any selection change starts a details reload. The reload reads the selection back from
        // the service rather than from the event argument.
        _selectedProjectItemService.SelectedProjectItemChanged += _onSelectedProjectItemChanged;
    }

    private ISelectedProjectItemService _selectedProjectItemService;

    private ILogger<ProjectSectionViewModel> _logger;

    /// <summary>
    /// Groups the four lists so that a reload can be built, checked for staleness and then shown or
    /// disposed as one unit.
    /// </summary>
    private record _projectItemLists(
        IEnumerable<IProjectSectionItemViewModel>? CalibrationRecordings,
        IEnumerable<IProjectSectionItemViewModel>? SampleRecordings,
        IEnumerable<IProjectSectionItemViewModel>? CalibrationMeasurements,
        IEnumerable<IProjectSectionItemViewModel>? CalibratedMeasurements)
    {
        public void DisposeViewModels()
        {
            // Null lists, as after a close, count as empty, so disposing never fails on a missing
            // list.
            foreach (IProjectSectionItemViewModel viewModel in new[]
            {
                CalibrationRecordings,
                SampleRecordings,
                CalibrationMeasurements,
                CalibratedMeasurements
            }.SelectMany(viewModels => viewModels ?? []))
            {
                viewModel.Dispose();
            }
        }
    }

    #region Domain Events

    private readonly SynchronizationContext? _uiSynchronizationContext;

    /// <summary>
    /// Only one holder at a time, so detail loads that share the widget context run one after
    /// another.
    /// </summary>
    private readonly SemaphoreSlim _detailsReloadLock = new(1, 1);

    /// <summary>
    /// The latest counter can be incremented from any thread. The shown counter is read and written
    /// only in actions posted to the UI context.
    /// </summary>
    private int _latestProjectItemListsReloadRequestId;
    private int _shownProjectItemListsReloadRequestId;
    private int _latestDetailsReloadRequestId;

    /// <summary>
    /// Builds a new record from the current properties on each read. It is used to dispose whatever
    /// is on screen before it is replaced.
    /// </summary>
    private _projectItemLists _shownProjectItemLists =>
        new(CalibrationRecordings, SampleRecordings, CalibrationMeasurements, CalibratedMeasurements);

    private void _reloadProjectItemLists(ProjectItemHandle? deletedProjectItemHandle = null)
    {
        // The ID is taken before building, so of two overlapping reloads the later caller holds
        // the higher ID, even if its result posts first.
        int requestId = Interlocked.Increment(ref _latestProjectItemListsReloadRequestId);

        // The view models are created on the calling thread, which may be a background worker,
        // before anything touches bound properties.
        _projectItemLists projectItemLists = new(
            _projectSectionItemViewModelFactory.CreateProjectSectionCalibrationRecordingViewModels(),
            _projectSectionItemViewModelFactory.CreateProjectSectionSampleRecordingViewModels(),
            _projectSectionItemViewModelFactory.CreateProjectSectionCalibrationMeasurementsViewModels(),
            _projectSectionItemViewModelFactory.CreateProjectSectionCalibratedMeasurementsViewModels());

        _runOnUiThread(() => _showProjectItemLists(requestId, projectItemLists, deletedProjectItemHandle));
    }

    private void _showProjectItemLists(
        int requestId,
        _projectItemLists projectItemLists,
        ProjectItemHandle? deletedProjectItemHandle)
    {
        // If reload 4 is shown and reload 3 then arrives, 3 < 4, so the lists of reload 3 are
        // disposed and not shown. An equal ID passes the check.
        if (requestId < _shownProjectItemListsReloadRequestId)
        {
            projectItemLists.DisposeViewModels();
            return;
        }

        _shownProjectItemListsReloadRequestId = requestId;

        // The selection is read before the swap so it can be compared against the handle of a
        // deleted item afterwards.
        ProjectItemHandle? selectedProjectItem = _selectedProjectItemService.SelectedProjectItem;

        // The old view models are disposed before they are replaced, because after the setters run
        // the snapshot would return the new lists.
        _shownProjectItemLists.DisposeViewModels();

        CalibrationRecordings = projectItemLists.CalibrationRecordings;
        SampleRecordings = projectItemLists.SampleRecordings;
        CalibrationMeasurements = projectItemLists.CalibrationMeasurements;
        CalibratedMeasurements = projectItemLists.CalibratedMeasurements;

        // The selection is cleared only when the selected item is the one whose deletion caused
        // this reload.
        if (selectedProjectItem is not null && selectedProjectItem.Equals(deletedProjectItemHandle))
        {
            _clearSelectedProjectItem();
        }
    }

    private void _clearSelectedProjectItem()
    {
        // A failure while clearing is logged and not rethrown, so the lists stay swapped even if a
        // selection handler throws.
        try
        {
            _selectedProjectItemService.SelectedProjectItem = null;
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Clearing the deleted project item after reloading the project item lists failed.");
        }
    }

    /// <summary>
    /// Runs on the UI context. The name was read earlier, on the publishing thread.
    /// </summary>
    private void _onProjectOpened(string projectName)
    {
        ProjectName = projectName;
        ProjectOpen = true;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ProjectName)));
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ProjectOpen)));
    }

    /// <summary>
    /// Closing takes an ID from the same counter as list reloads. A reload that started before the
    /// close gets a lower ID, so its posted result is discarded in _showProjectItemLists.
    /// </summary>
    private void _onProjectClosed(int requestId)
    {
        if (requestId < _shownProjectItemListsReloadRequestId)
        {
            return;
        }

        _shownProjectItemListsReloadRequestId = requestId;
        // Shown item view models are disposed before the lists are set to null, so none are left
        // undisposed.
        _shownProjectItemLists.DisposeViewModels();

        CalibrationRecordings = null;
        SampleRecordings = null;
        CalibrationMeasurements = null;
        CalibratedMeasurements = null;

        ProjectName = "";
        ProjectOpen = false;

        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ProjectName)));
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ProjectOpen)));
    }

    private void _setProjectName(string projectName)
    {
        ProjectName = projectName;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ProjectName)));
    }

    // The application services may publish from background workers, so UI state updates are
    // posted to the UI synchronization context.
    private void _runOnUiThread(Action action)
    {
        // The action is queued with Post, so the caller does not wait for the UI thread.
        _uiSynchronizationContext.Post(_ => action(), null);
    }

    /// <summary>
    /// Volatile.Read is used because the counter is incremented by Interlocked from other threads.
    /// </summary>
    private bool _isLatestDetailsReloadRequest(int requestId) =>
        requestId == Volatile.Read(ref _latestDetailsReloadRequestId);

    /// <summary>
    /// Starts a reload of the details of the selected project item. Only the newest request
    /// may update the shown details.
    /// </summary>
    private void _reloadDetails()
    {
        // Each call gets a new ID, so any load already queued or running becomes stale at once.
        int requestId = Interlocked.Increment(ref _latestDetailsReloadRequestId);
        _ = _reloadDetailsAsync(requestId);
    }

    private async Task _reloadDetailsAsync(int requestId)
    {
        // The busy flag is posted before the semaphore wait, so it shows while requests queue
        // behind a running load.
        _runOnUiThread(() => IsBusy = true);

        await _detailsReloadLock.WaitAsync();
        try
        {
            // A request superseded while it waited returns without loading. It leaves IsBusy to
            // the newest request.
            if (!_isLatestDetailsReloadRequest(requestId))
            {
                return;
            }

            // The widget context is filled on a pool thread, and only the boolean result goes back
            // to the UI context.
            bool showDetails = await Task.Run(_loadDetailsOfSelectedProjectItem);
            _runOnUiThread(() => _finishDetailsReload(requestId, showDetails));
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Loading the details of the selected project item failed.");
            // On a failure the details are hidden, but only if this request is still the newest
            // when the posted action runs.
            _runOnUiThread(() => _finishDetailsReload(requestId, false));
        }
        finally
        {
            // The semaphore is released in finally, so an exception or early return cannot block
            // later reloads.
            _detailsReloadLock.Release();
        }
    }

    private void _finishDetailsReload(int requestId, bool showDetails)
    {
        // This is checked again on the UI context, because a newer request may have started after
        // the load completed.
        if (!_isLatestDetailsReloadRequest(requestId))
        {
            return;
        }

        ShowDetails = showDetails;
        IsBusy = false;
    }

    private bool _loadDetailsOfSelectedProjectItem()
    {
        ISummaryWidgetContext widgetContext = DetailsWidgetViewModel.WidgetContext;

        // If nothing is selected or the item cannot be added, the context is cleared so details
        // from the previous selection do not remain.
        if (_selectedProjectItemService.SelectedProjectItem is not { } projectItemHandle ||
            !widgetContext.TryAddProjectItemToContext(projectItemHandle))
        {
            widgetContext.Clear();
            return false;
        }

        // An item that was added but produced no summary groups still gives false, so empty
        // details are hidden.
        return widgetContext.SummaryGroups.Count > 0;
    }

    private void _onSelectedProjectItemChanged(object? sender, IProjectItem projectItem)
    {
        _reloadDetails();
    }
    
    /// <summary>
    /// Routes each subscribed event type to the parent's private reload and name methods. Its
    /// handlers run on the publisher's thread, so they only read context values or post work.
    /// </summary>
    private class _domainEventsHandler : 
        IDomainEventSubscriber<ProjectOpenedEvent>,
        IDomainEventSubscriber<ProjectClosedEvent>,
        IDomainEventSubscriber<ProjectItemDeletedEvent>,
        IDomainEventSubscriber<ProjectItemCreatedEvent>,
        IDomainEventSubscriber<RecordingFilterUpdatedEvent>,
        IDomainEventSubscriber<CalibratedMeasurementFilterUpdatedEvent>,
        IDomainEventSubscriber<MeasurementSubsetFilterUpdatedEvent>,
        IDomainEventSubscriber<ProjectItemEditedEvent>,
        IDomainEventSubscriber<ProjectSavedEvent>,
        IDomainEventSubscriber<ProjectModifiedEvent>,
        IDomainEventSubscriber<RecordingsReorderedEvent>
    {
        public _domainEventsHandler(ProjectSectionViewModel parent)
        {
            _parent = parent;
        }

        /// <summary>
        /// The list reload is started first. The project name is then read on this thread and
        /// captured for the posted update.
        /// </summary>
        public void HandleEvent(ProjectOpenedEvent domainEvent)
        {
            _parent._reloadProjectItemLists();

            string projectName = _parent._projectContext.ProjectName;
            _parent._runOnUiThread(() => _parent._onProjectOpened(projectName));
        }

        public void HandleEvent(ProjectClosedEvent domainEvent)
        {
            // Invalidate an already started project reload.
            int requestId = Interlocked.Increment(ref _parent._latestProjectItemListsReloadRequestId);
            _parent._runOnUiThread(() => _parent._onProjectClosed(requestId));
        }

        public void HandleEvent(ProjectItemDeletedEvent domainEvent)
        {
            // A deletion event whose DeletedWithProjectItemHandle is set causes no reload here.
            // Only events where it is null reload the lists and pass the deleted handle.
            if (domainEvent.DeletedWithProjectItemHandle is not null)
            {
                return;
            }

            _parent._reloadProjectItemLists(domainEvent.DeletedProjectItemHandle);
        }

        public void HandleEvent(ProjectItemCreatedEvent domainEvent) =>
            _parent._reloadProjectItemLists();
        
        /// <summary>
        /// A recording filter change affects only the details, so the item lists are kept.
        /// </summary>
        public void HandleEvent(RecordingFilterUpdatedEvent domainEvent) => _parent._reloadDetails();

        /// <summary>
        /// These filter and edit events change both the shown details and the list contents, so
        /// both reloads start, each with its own staleness check.
        /// </summary>
        public void HandleEvent(CalibratedMeasurementFilterUpdatedEvent domainEvent)
        {
            _parent._reloadDetails();
            _parent._reloadProjectItemLists();
        }

        public void HandleEvent(MeasurementSubsetFilterUpdatedEvent domainEvent)
        {
            _parent._reloadDetails();
            _parent._reloadProjectItemLists();
        }

        public void HandleEvent(ProjectItemEditedEvent domainEvent) 
        {
            _parent._reloadDetails();
            _parent._reloadProjectItemLists();
        }

        public void HandleEvent(ProjectSavedEvent domainEvent)
        {
            // The name is read now, so the posted update shows the name as it was when the event
            // was handled.
            string projectName = _parent._projectContext.ProjectName;
            _parent._runOnUiThread(() => _parent._setProjectName(projectName));
        }

        public void HandleEvent(ProjectModifiedEvent domainEvent)
        {
            // The "*" prefix marks unsaved changes until the next ProjectSavedEvent.
            string projectName = "*" + _parent._projectContext.ProjectName;
            _parent._runOnUiThread(() => _parent._setProjectName(projectName));
        }

        public void HandleEvent(RecordingsReorderedEvent domainEvent) =>
            _parent._reloadProjectItemLists();
        
        private readonly ProjectSectionViewModel _parent;
    }

    #endregion

    /// <summary>
    /// Unsubscribing here keeps publisher and selection events from reaching a disposed ViewModel.
    /// </summary>
    public void Dispose()
    {
        // Each of the eleven event types subscribed in the constructor is unsubscribed here with
        // the same handler instance.
        _domainEventPublisher.Unsubscribe<ProjectOpenedEvent>(_eventHandler);
        _domainEventPublisher.Unsubscribe<ProjectClosedEvent>(_eventHandler);
        _domainEventPublisher.Unsubscribe<ProjectItemDeletedEvent>(_eventHandler);
        _domainEventPublisher.Unsubscribe<ProjectItemCreatedEvent>(_eventHandler);
        _domainEventPublisher.Unsubscribe<RecordingFilterUpdatedEvent>(_eventHandler);
        _domainEventPublisher.Unsubscribe<CalibratedMeasurementFilterUpdatedEvent>(_eventHandler);
        _domainEventPublisher.Unsubscribe<MeasurementSubsetFilterUpdatedEvent>(_eventHandler);
        _domainEventPublisher.Unsubscribe<ProjectItemEditedEvent>(_eventHandler);
        _domainEventPublisher.Unsubscribe<ProjectModifiedEvent>(_eventHandler);
        _domainEventPublisher.Unsubscribe<ProjectSavedEvent>(_eventHandler);
        _domainEventPublisher.Unsubscribe<RecordingsReorderedEvent>(_eventHandler);

        // The item view models currently shown are disposed. Any reload still queued on the UI
        // context may run after this point.
        _shownProjectItemLists.DisposeViewModels();
        _selectedProjectItemService.SelectedProjectItemChanged -= _onSelectedProjectItemChanged;
    }
}

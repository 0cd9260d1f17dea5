/*
 * Keeps the currently selected project item as a handle. Setting a handle first resolves it
 * through the handle service, then stores it, logs the change and raises
 * SelectedProjectItemChanged with the resolved item. A nested subscriber clears the selection when
 * the project closes or when the selected item is deleted, using the same setter so listeners are
 * notified.
 */
using Domain.Services.DomainEvents;
using WellaRia.DomainEvents.Projects;
using WellaRia.Entities;
using WellaRia.Services;
using WellaRia.Services.ProjectItem;
using WellaRia.ValueObjects;
using Microsoft.Extensions.Logging;

namespace IdsInfrastructure.Services.ProjectItems;

public class SelectedProjectItemService : ISelectedProjectItemService
{
    IDomainEventPublisher _domainEventPublisher;
    IProjectItemHandleService _projectItemHandleService;
    ILogger<SelectedProjectItemService> _logger;
    ProjectItemHandle? _selectedProjectItemHandle;
    IProjectItemNameService _projectNameService;
    public SelectedProjectItemService(IDomainEventPublisher domainEventPublisher, IProjectItemHandleService projectItemHandleService, ILogger<SelectedProjectItemService> selectedProjectItemService, IProjectItemNameService projectNameService)
    {
        _domainEventPublisher = domainEventPublisher;
        _projectItemHandleService = projectItemHandleService;
        _logger = selectedProjectItemService;
        _projectNameService = projectNameService;

        // One handler instance serves both subscriptions and calls back into this service through
        // its parent reference.
        _domainEventHandler handler = new _domainEventHandler(this);
        _domainEventPublisher.Subscribe<ProjectClosedEvent>(handler);
        _domainEventPublisher.Subscribe<ProjectItemDeletedEvent>(handler);
    }
    /// <summary>
    /// Listeners get the resolved item rather than the handle, and null when the selection is
    /// cleared.
    /// </summary>
    public event EventHandler<IProjectItem?>? SelectedProjectItemChanged;
    public ProjectItemHandle? SelectedProjectItem
    {
        get => _selectedProjectItemHandle;
        set
        {
            if (value.HasValue)
            {
                //check that the handle can at least be resolved
                var item = _projectItemHandleService.ResolveHandle(value.Value);
                // The handle is stored only after ResolveHandle returns, so if resolution throws,
                // the previous selection stays and no event fires.
                _selectedProjectItemHandle = value;
                _logger.LogInformation($"Selected project item changed to: {_projectNameService.ResolveItemName(item)} ({item.GetType().Name})");
                SelectedProjectItemChanged?.Invoke(this, item);
            }
            else
            {
                _selectedProjectItemHandle = null;
                _logger.LogInformation("Selected project item cleared.");
                SelectedProjectItemChanged?.Invoke(this, null);
            }
        }
    }

    class _domainEventHandler : IDomainEventSubscriber<ProjectClosedEvent>, IDomainEventSubscriber<ProjectItemDeletedEvent>
    {
        SelectedProjectItemService _parent;
        public _domainEventHandler(SelectedProjectItemService parent)
        {
            _parent = parent;
        }
        public void HandleEvent(ProjectClosedEvent domainEvent)
        {
            // This goes through the setter, so closing a project raises the changed event with
            // null even when nothing was selected.
            _parent.SelectedProjectItem = null;
        }

        public void HandleEvent(ProjectItemDeletedEvent domainEvent)
        {
            // The HasValue check guards the Value access, and the handles are compared with
            // Equals.
            if(_parent._selectedProjectItemHandle.HasValue && domainEvent.DeletedProjectItemHandle.Equals(_parent._selectedProjectItemHandle.Value))
            {
                _parent.SelectedProjectItem = null;
            }
        }
    }
}

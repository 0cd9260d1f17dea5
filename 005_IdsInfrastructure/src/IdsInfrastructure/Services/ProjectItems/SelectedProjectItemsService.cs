/*
 * Keeps the ordered list of project item handles that are currently selected and raises
 * ConfigurationChanged after each change. A lock guards the list, and readers get a copy. A nested
 * subscriber listens for project opened, closed and item deleted events. Through the optional UI
 * synchronization context, it clears the selection or drops the deleted item. Without a context,
 * that work runs synchronously on the publishing thread. ConfigurationChanged is always raised
 * outside the lock, on whichever thread made the change.
 */
using Domain.Services.DomainEvents;
using WellaRia.DomainEvents.Projects;
using WellaRia.Entities.Measurements;
using WellaRia.Services;
using WellaRia.ValueObjects;
using System;
using System.Collections.Generic;
using System.Threading;

namespace IdsInfrastructure.Services.ProjectItems
{
    public class SelectedProjectItemsService : ISelectedProjectItemsService, ISelectionConfiguration
    {
        /// <summary>
        /// When this is set, event reactions are queued to it instead of running on the publisher's
        /// thread.
        /// </summary>
        private readonly SynchronizationContext? _uiSynchronizationContext;
        private readonly object _lock = new();

        /// <summary>
        /// Kept free of duplicates by AddHandleToSelection and kept in insertion order.
        /// </summary>
        private readonly List<ProjectItemHandle> _selection = [];

        public SelectedProjectItemsService(
            IDomainEventPublisher domainEventPublisher,
            SynchronizationContext? uiSynchronizationContext = null)
        {
            _uiSynchronizationContext = uiSynchronizationContext;

            //Subscribe to project events

            var domainEventHandler = new _domainEventHandler(this);

            domainEventPublisher.Subscribe<ProjectOpenedEvent>(domainEventHandler);

            domainEventPublisher.Subscribe<ProjectClosedEvent>(domainEventHandler);

            domainEventPublisher.Subscribe<ProjectItemDeletedEvent>(domainEventHandler);
        }

        public event EventHandler? ConfigurationChanged;

        public IReadOnlyList<ProjectItemHandle> SelectedProjectItems
        {
            get
            {
                // ToArray returns a snapshot, so later selection changes do not alter what a
                // caller already holds.
                lock (_lock) return _selection.ToArray();
            }
        }

        public void DeselectAll()
        {
            // The event is raised even if the selection was already empty.
            lock (_lock) _selection.Clear();

            ConfigurationChanged?.Invoke(this, EventArgs.Empty);
        }

        public void AddHandleToSelection(ProjectItemHandle projectItemHandle)
        {
            lock (_lock)
            {
                // A handle that is already selected returns early, and no event is raised.
                if (_selection.Contains(projectItemHandle)) return;
                
                _selection.Add(projectItemHandle);
            }

            ConfigurationChanged?.Invoke(this, EventArgs.Empty);
        }

        public void RemoveHandleFromSelection(ProjectItemHandle projectItemHandle)
        {
            // Removing a handle that is not selected changes nothing, but the event is still
            // raised.
            lock (_lock) _selection.Remove(projectItemHandle);

            ConfigurationChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool HandleIsInSelection(ProjectItemHandle projectItemHandle)
        {
            lock (_lock) return _selection.Contains(projectItemHandle);
        }

        private void _runOnUiThread(Action action)
        {
            //Without a UI synchronization context, just run action directly
            if (_uiSynchronizationContext is null)
            {
                action();
                return;
            }

            // Post queues the action and returns at once. The action runs later on the context's
            // thread, and any exception it throws is not seen by the publisher.
            _uiSynchronizationContext.Post(
                _ => action(),
                state: null);
        }

        private class _domainEventHandler :
            IDomainEventSubscriber<ProjectOpenedEvent>,
            IDomainEventSubscriber<ProjectClosedEvent>,
            IDomainEventSubscriber<ProjectItemDeletedEvent>
        {
            private SelectedProjectItemsService _parent; //Parent 'SelectedProjectItemsService' instance

            public _domainEventHandler(SelectedProjectItemsService parent) => _parent = parent;

            public void HandleEvent(ProjectOpenedEvent domainEvent)
            {
                // Opening or closing a project empties the selection.
                _parent._runOnUiThread(_parent.DeselectAll);
            }

            public void HandleEvent(ProjectClosedEvent domainEvent)
            {
                _parent._runOnUiThread(_parent.DeselectAll);
            }

            public void HandleEvent(ProjectItemDeletedEvent domainEvent)
            {
                // The check and the removal take the lock separately. The check stops
                // ConfigurationChanged from firing when the deleted item was never selected.
                _parent._runOnUiThread(() =>
                {
                    if (_parent.HandleIsInSelection(domainEvent.DeletedProjectItemHandle))
                    {
                        _parent.RemoveHandleFromSelection(domainEvent.DeletedProjectItemHandle);
                    }
                });
            }
        }
    }
}

/*
 * Base view model for one item in the project tree, tied to a ProjectItemHandle. It exposes two
 * facts for binding: ItemSelected, whether the shared selected-item service points at this handle,
 * and ItemFiltered, whether the resolved recording or calibrated measurement has a filter.
 * ItemSelected is refreshed from SelectedProjectItemChanged, and ItemFiltered from filter-updated
 * domain events routed through a nested subscriber object. ItemSelectedCommand writes this handle
 * into the selection service. Dispose removes these subscriptions and disposes child and subset
 * view models recursively.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive;
using System.Windows.Input;
using Domain.Services.DomainEvents;
using WellaRia.DomainEvents.Measurements;
using WellaRia.DomainEvents.Recordings;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Entities;
using WellaRia.Services;
using WellaRia.Services.ProjectItem;
using WellaRia.ValueObjects;
using IdsInfrastructure.Services.ProjectItems;
using ReactiveUI;

namespace GUI.ViewModels.ProjectItems
{
    public abstract class ProjectItemViewModel : IProjectItemViewModel
    {
        protected readonly IProjectItemHandleService _projectItemHandleService;
        protected readonly ISelectedProjectItemService _selectedProjectItemService;
        private readonly IDomainEventPublisher _domainEventPublisher;
        /// <summary>
        /// One subscriber instance serves both event types, and the same reference is passed to
        /// Unsubscribe in Dispose.
        /// </summary>
        private _domainEventHandler? _filterEventChangedHandler;

        protected ProjectItemHandle _projectItemHandle { get; }
        public virtual string ItemName { get; set; } = string.Empty;
        
        public ProjectItemViewModel(
            IDomainEventPublisher domainEventPublisher,
            IProjectItemHandleService projectItemHandleService,
            ISelectedProjectItemService selectedProjectItemService,
            ProjectItemHandle projectItemHandle,
            IEnumerable<ProjectItemSummaryItem> projectItemSummaryItems,
            IEnumerable<IProjectItemViewModel>? children = null,
            IEnumerable<IProjectItemViewModel>? subsets = null,
            bool isEnabled = true)
        {
            _projectItemHandle = projectItemHandle;
            _projectItemHandleService = projectItemHandleService;
            _selectedProjectItemService = selectedProjectItemService;
            _domainEventPublisher = domainEventPublisher;

            _filterEventChangedHandler = new _domainEventHandler(this);

            _selectedProjectItemService.SelectedProjectItemChanged += this._projectItemHandleChanged;
            // Computed directly because no change event has fired yet for this item.
            this.ItemSelected = this._isSelected();
            _domainEventPublisher.Subscribe<RecordingFilterUpdatedEvent>(_filterEventChangedHandler);
            _domainEventPublisher.Subscribe<CalibratedMeasurementFilterUpdatedEvent>(_filterEventChangedHandler);

            this.ProjectItemSummaryItems = projectItemSummaryItems;
            // ToList snapshots the sequences so later enumeration, including in Dispose, sees the
            // same objects; a null argument leaves the property null.
            this.Children = children?.ToList();
            this.Subsets = subsets?.ToList();
            this.IsEnabled = isEnabled;

            this.ItemSelectedCommand = ReactiveCommand.Create(this._updateSelectedProjectItem);

            // Sets ItemFiltered once at construction; afterwards it changes only through the
            // domain event handler.
            this._updateFilterIconVisibility();
        }

        public bool IsEnabled { get; }
        public bool ItemSelected { get; private set; }
        public bool ItemFiltered { get; private set; }
        public IEnumerable<ProjectItemSummaryItem> ProjectItemSummaryItems { get; }
        public IEnumerable<IProjectItemViewModel>? Children { get; }
        public IEnumerable<IProjectItemViewModel>? Subsets { get; }

        public event PropertyChangedEventHandler? PropertyChanged;
        public ICommand ItemSelectedCommand { get; }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void _updateFilterIconVisibility()
        {
            // If the handle no longer resolves, ItemFiltered keeps its previous value and no
            // notification is raised.
            if (!_projectItemHandleService.TryResolveHandle(this._projectItemHandle, out IProjectItem? projectItem))
            {
                return;
            }

            // Items that are neither a Recording nor a CalibratedMeasurement leave ItemFiltered
            // unchanged, but the notification below still fires.
            if (projectItem is Recording recording)
            {
                this.ItemFiltered = recording.Filter != null;
            }
            else if (projectItem is CalibratedMeasurement measurement)
            {
                this.ItemFiltered = measurement.Filter != null;
            }
            
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ItemFiltered)));
        }

        /// <summary>
        /// Ignores the new item argument and recomputes from the service, since any selection
        /// change may select or deselect this item.
        /// </summary>
        private void _projectItemHandleChanged(object? sender, IProjectItem? newProjectItem)
        {
            this.ItemSelected = this._isSelected();
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ItemSelected)));
        }

        private bool _isSelected()
        {
            if (_selectedProjectItemService.SelectedProjectItem != null)
            {
                // Compares the stored handle with Equals; a null selection falls through to false.
                return _selectedProjectItemService.SelectedProjectItem.Value.Equals(_projectItemHandle);
            }

            return false;
        }

        /// <summary>
        /// Only sets the service's value; ItemSelected changes through _projectItemHandleChanged
        /// when the service raises SelectedProjectItemChanged.
        /// </summary>
        private void _updateSelectedProjectItem()
        {
            _selectedProjectItemService.SelectedProjectItem = _projectItemHandle;
        }

        public virtual void Dispose()
        {
            _selectedProjectItemService.SelectedProjectItemChanged -= this._projectItemHandleChanged;
            _domainEventPublisher.Unsubscribe<RecordingFilterUpdatedEvent>(_filterEventChangedHandler!);
            _domainEventPublisher.Unsubscribe<CalibratedMeasurementFilterUpdatedEvent>(_filterEventChangedHandler!);
            
            if (Children != null)
            {
                foreach (var child in Children)
                {
                    child.Dispose();
                }
            }
            
            if (Subsets != null)
            {
                foreach (var subset in Subsets)
                {
                    subset.Dispose();
                }
            }
        }

        /// <summary>
        /// Bridges the publisher's subscriber interfaces to the parent; either event type triggers
        /// the same recompute, whichever item the event concerns.
        /// </summary>
        private class _domainEventHandler :
            IDomainEventSubscriber<RecordingFilterUpdatedEvent>,
            IDomainEventSubscriber<CalibratedMeasurementFilterUpdatedEvent>

        {
            private ProjectItemViewModel _parent;
            public _domainEventHandler(ProjectItemViewModel parent)
            {
                _parent = parent;
            }

            public void HandleEvent(RecordingFilterUpdatedEvent domainEvent)
            {
                _parent._updateFilterIconVisibility();
            }

            public void HandleEvent(CalibratedMeasurementFilterUpdatedEvent domainEvent)
            {
                _parent._updateFilterIconVisibility();
            }
        }
    }
}

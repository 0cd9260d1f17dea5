/*
 * Tree-item view model for a project section entry that adds multi-selection, drag-and-drop
 * reordering and a context menu to the base selection and filter tracking. Selection lives in two
 * services: the single selected item used by the base class and a set of handles in
 * ISelectedProjectItemsService; EffectiveIsSelected combines them for highlighting. The context
 * menu is rebuilt on every multi-selection change, so a "Delete Selected (n)" entry can replace
 * the plain delete entry when two or more items are selected. Reordering goes to an injected
 * action and is allowed only between items that share a ReorderSection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Application.Services.Actions.ProjectActions;
using Application.Services.Actions.ProjectItemActions;
using Avalonia.Media;
using Domain.Services.DomainEvents;
using WellaRia.DomainEvents.Recordings;
using WellaRia.Entities;
using WellaRia.Entities.Measurements;
using WellaRia.Services;
using WellaRia.Services.ProjectItem;
using WellaRia.ValueObjects;
using IdsInfrastructure.Services.ProjectItems;
using ReactiveUI;

namespace GUI.ViewModels.ProjectItems
{
    public sealed class ProjectSectionItemViewModel : ProjectItemViewModel, IProjectSectionItemViewModel
    {
        /// <summary>
        /// Context menu entries as passed in; this class never modifies the list, so the
        /// multi-delete variant is built from a fresh copy each time.
        /// </summary>
        private readonly IList<ProjectItemContextMenuItemViewModel> _baseContextMenuItems;
        private readonly ISelectedProjectItemsService _selectedProjectItemsService;
        private readonly IProjectAction? _multiDeleteProjectItemsAction;
        private readonly bool _supportsMultiSelect;
        private readonly IReorderRecordingAction? _reorderRecordingAction;

        public ProjectSectionItemViewModel(
            IDisplayItemInWidgetButtonViewModel displayItemInWidgetButtonViewModel,
            string itemName,
            IImage itemTypeIcon,
            IDomainEventPublisher domainEventPublisher,
            IProjectItemHandleService projectItemHandleService,
            ISelectedProjectItemService selectedProjectItemService,
            ProjectItemHandle projectItemHandle,
            IEnumerable<ProjectItemSummaryItem> projectItemSummaryItems,
            IEnumerable<ProjectItemContextMenuItemViewModel> contextMenuItemViewModels,
            ISelectedProjectItemsService selectedProjectItemsService,
            IEnumerable<IProjectItemViewModel>? children = null,
            IEnumerable<IProjectItemViewModel>? subsets = null,
            bool isEnabled = true,
            IProjectAction? multiDeleteProjectItemsAction = null,
            bool supportsMultiSelect = false,
            IReorderRecordingAction? reorderRecordingAction = null,
            RecordingType? reorderSection = null)
            : base(domainEventPublisher, projectItemHandleService, selectedProjectItemService, projectItemHandle, projectItemSummaryItems, children, subsets, isEnabled)
        {
            ItemName = itemName;
            ItemTypeIcon = itemTypeIcon;
            DisplayItemInContextButtonViewModel = displayItemInWidgetButtonViewModel;
            this._baseContextMenuItems = contextMenuItemViewModels.ToList();
            this.SelectOnlyThisItemCommand = ReactiveCommand.Create(this._selectOnlyThisItem);
            this.SelectForContextMenuCommand = ReactiveCommand.Create(this._selectForContextMenu);
            this._multiDeleteProjectItemsAction = multiDeleteProjectItemsAction;
            this._supportsMultiSelect = supportsMultiSelect;
            this._selectedProjectItemsService = selectedProjectItemsService;
            this._reorderRecordingAction = reorderRecordingAction;
            // A reorder section without a reorder action is dropped, so CanBeDroppedOn is false
            // for items that cannot move.
            this.ReorderSection = reorderRecordingAction != null ? reorderSection : null;
            // ToggleMultiSelectionCommand stays null when multi-select is unsupported, so bindings
            // must tolerate null.
            if (supportsMultiSelect)
            {
                this.ToggleMultiSelectionCommand = ReactiveCommand.Create(this._toggleMultiSelection);
            }

            // These subscriptions come on top of those made by the base constructor, so the
            // Dispose override removes them itself.
            _selectedProjectItemsService.ConfigurationChanged += _onMultiSelectionChanged;
            selectedProjectItemService.SelectedProjectItemChanged += _onSelectedProjectItemChanged;
            // Runs after the multi-delete action and selection-set service are assigned, since the
            // computation reads both.
            this.ContextMenuItemViewModels = this._computeContextMenuItems();
        }

        public IImage ItemTypeIcon { get; }
        public IDisplayItemInWidgetButtonViewModel DisplayItemInContextButtonViewModel { get; }
        public IList<ProjectItemContextMenuItemViewModel> ContextMenuItemViewModels { get; private set; }
        public bool IsInMultiSelection => _selectedProjectItemsService.HandleIsInSelection(_projectItemHandle);
        /// <summary>
        /// An item is highlighted when it is directly selected, or when it is in the set and the
        /// single selection is empty or also in the set. Example: with A and B in the set and A
        /// selected, both are highlighted; once C outside the set is selected, only C is.
        /// </summary>
        public bool EffectiveIsSelected => ItemSelected || (IsInMultiSelection && _multiSelectionHoldsTheSelectedItem);
        private bool _multiSelectionHoldsTheSelectedItem
        {
            get
            {
                var selected = _selectedProjectItemService.SelectedProjectItem;
                return !selected.HasValue || _selectedProjectItemsService.HandleIsInSelection(selected.Value);
            }
        }

        public ICommand SelectOnlyThisItemCommand { get; }
        public ICommand SelectForContextMenuCommand { get; }
        public ICommand? ToggleMultiSelectionCommand { get; }

        public ProjectItemHandle ProjectItemHandle => _projectItemHandle;
        public RecordingType? ReorderSection { get; }

        public bool CanBeDroppedOn(IProjectSectionItemViewModel target)
        {
            // Both items must have a section and it must be the same one; a null section never
            // matches, not even another null.
            return ReorderSection.HasValue && ReorderSection == target.ReorderSection;
        }

        public Task MoveRelativeToAsync(IProjectSectionItemViewModel target, bool placeAfterTarget)
        {
            // Returns a completed task instead of throwing when a drop is not allowed, so callers
            // can await unconditionally.
            if (_reorderRecordingAction == null || !CanBeDroppedOn(target))
            {
                return Task.CompletedTask;
            }

            return _reorderRecordingAction.ExecuteAsync(_projectItemHandle, target.ProjectItemHandle, placeAfterTarget);
        }

        public override void Dispose()
        {
            base.Dispose();
            DisplayItemInContextButtonViewModel.Dispose();
            _selectedProjectItemsService.ConfigurationChanged -= this._onMultiSelectionChanged;
            _selectedProjectItemService.SelectedProjectItemChanged -= this._onSelectedProjectItemChanged;
        }

        private void _onMultiSelectionChanged(object? sender, EventArgs e)
        {
            OnPropertyChanged(nameof(IsInMultiSelection));
            OnPropertyChanged(nameof(EffectiveIsSelected));
            // Rebuilt here because the menu label includes the current count and whether the
            // multi-delete entry appears depends on membership.
            this.ContextMenuItemViewModels = this._computeContextMenuItems();
            OnPropertyChanged(nameof(ContextMenuItemViewModels));
        }

        private void _onSelectedProjectItemChanged(object? sender, IProjectItem? e)
        {
            OnPropertyChanged(nameof(EffectiveIsSelected));
        }

        private IList<ProjectItemContextMenuItemViewModel> _computeContextMenuItems()
        {
            if (_multiDeleteProjectItemsAction == null)
            {
                return _baseContextMenuItems;
            }

            if (!IsInMultiSelection)
            {
                return _baseContextMenuItems;
            }

            // Example: three selected handles give the label "Delete Selected (3)"; with only one,
            // the plain menu is kept.
            var count = _selectedProjectItemsService.SelectedProjectItems.Count;
            if (count < 2)
            {
                return _baseContextMenuItems;
            }

            var items = _baseContextMenuItems.ToList();
            // Finds the single-item delete entry by its exact description text; if none matches,
            // the multi-delete entry is appended at the end rather than replacing it.
            var deleteIndex = items.FindIndex(item => item.Description == "Delete");
            // The new entry is enabled if the replaced entry was enabled or the multi-delete
            // action reports that it can execute.
            var deleteEnabled = deleteIndex >= 0 && items[deleteIndex].IsEnabled;
            var multiDeleteItem = new ProjectItemContextMenuItemViewModel(
                $"Delete Selected ({count})",
                _multiDeleteProjectItemsAction,
                deleteEnabled || _multiDeleteProjectItemsAction.CanExecute());

            if (deleteIndex < 0)
            {
                return items.Append(multiDeleteItem).ToList();
            }

            items[deleteIndex] = multiDeleteItem;
            return items;
        }

        /// <summary>
        /// Sets the single selection first, then clears the set and, when multi-select is
        /// supported, makes this handle its only member.
        /// </summary>
        private void _selectOnlyThisItem()
        {
            _selectedProjectItemService.SelectedProjectItem = this._projectItemHandle;
            _selectedProjectItemsService.DeselectAll();
            if (_supportsMultiSelect)
            {
                _selectedProjectItemsService.AddHandleToSelection(this._projectItemHandle);
            }
        }

        /// <summary>
        /// When the item is already in the set, the set stays intact and only the single selection
        /// moves here; otherwise the set collapses to this item.
        /// </summary>
        private void _selectForContextMenu()
        {
            if (IsInMultiSelection)
            {
                ItemSelectedCommand.Execute(null);
            }
            else
            {
                _selectOnlyThisItem();
            }
        }

        private void _toggleMultiSelection()
        {
            // Removing the item that was also singly selected moves the single selection to the
            // last remaining handle in the set, or to null when the set is empty. Casting to the
            // nullable type lets LastOrDefault return null instead of a default handle.
            if (_selectedProjectItemsService.HandleIsInSelection(_projectItemHandle))
            {
                _selectedProjectItemsService.RemoveHandleFromSelection(_projectItemHandle);
                var selected = _selectedProjectItemService.SelectedProjectItem;
                if (selected.HasValue && selected.Value.Equals(_projectItemHandle))
                {
                    _selectedProjectItemService.SelectedProjectItem =
                        _selectedProjectItemsService.SelectedProjectItems.Cast<ProjectItemHandle?>().LastOrDefault();
                }
            }
            else
            {
                // Adding an item to the set also makes it the single selection.
                _selectedProjectItemsService.AddHandleToSelection(this._projectItemHandle);
                _selectedProjectItemService.SelectedProjectItem = this._projectItemHandle;
            }
        }
    }
}

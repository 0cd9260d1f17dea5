/*
 * Project tree item that toggles its own membership in a selection configuration when it becomes
 * the selected project item. Selecting this item through the selected-project-item service adds
 * its handle to the selection, or removes it if it is already present. The configuration's change
 * event then sets IsInSelection and raises a property change. The item also holds hard and soft
 * failed-condition indicators and disposes them with itself, and Dispose must run to detach both
 * event subscriptions.
 */
using Domain.Services.DomainEvents;
using WellaRia.Entities;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Measurements.Calibration;
using WellaRia.Services.ProjectItem;
using WellaRia.ValueObjects;
using IdsInfrastructure.Services.ProjectItems;
using IdsInfrastructure.Services.Tabs;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;

namespace GUI.ViewModels.ProjectItems
{
    /// <summary>
    /// A view model for a multi select item.
    /// </summary>
    public sealed class MultiSelectProjectItemViewModel : ProjectItemViewModel, IMultiSelectProjectItemViewModel
    {
        /// <summary>
        /// Holds the selection state; IsInSelection is only read back from it in
        /// _onSelectionChanged and is never set anywhere else.
        /// </summary>
        private readonly ISelectionConfiguration _selectionConfiguration;

        public bool IsInSelection { get; private set; }

        public IFailedConditionsIndicatorViewModel FailedHardConditionsIndicatorViewModel { get; }
        public IFailedConditionsIndicatorViewModel FailedSoftConditionsIndicatorViewModel { get; }

        /// <summary>
        /// Event handler for a selected project item change.
        /// </summary>
        private void _selectedProjectItemChangedEventHandler(object? sender, WellaRia.Entities.IProjectItem newProjectItem)
        {
            // Disabled items never toggle the selection, even when they are selected.
            if (!IsEnabled)
            {
                return;
            }

            // The event argument is ignored and the service's current selection is read instead.
            // Every subscribed item receives the event, but only the one whose handle matches acts
            // on it.
            if (_selectedProjectItemService.SelectedProjectItem != null)
            {
                if (_selectedProjectItemService.SelectedProjectItem.Value.Equals(_projectItemHandle))
                {
                    // Toggle: if the handle is already in the selection, it is removed and the
                    // method stops; otherwise it is added. Selecting the item twice thus adds and
                    // then removes it, provided each selection raises the event.
                    if (_selectionConfiguration.HandleIsInSelection(_projectItemHandle))
                    {
                        _selectionConfiguration.RemoveHandleFromSelection(_projectItemHandle);
                        return;
                    }

                    _selectionConfiguration.AddHandleToSelection(_projectItemHandle);
                }
            }
        }

        /// <summary>
        /// Selection Changed.
        /// </summary>
        private void _onSelectionChanged(object? sender, System.EventArgs e)
        {
            if (_selectionConfiguration.HandleIsInSelection(_projectItemHandle))
            {
                this.IsInSelection = true;
            }
            else
            {
                this.IsInSelection = false;
            }
            // Raised on every configuration change, even when this item's membership did not
            // change.
            this.OnPropertyChanged(nameof(IsInSelection));
        }

        public MultiSelectProjectItemViewModel(string itemName, IFailedConditionsIndicatorViewModel failedHardConditionsIndicatorViewModel, IFailedConditionsIndicatorViewModel failedSoftConditionsIndicatorViewModel, ISelectionConfiguration selectionConfiguration, IDomainEventPublisher domainEventPublisher, IProjectItemHandleService projectItemHandleService, ISelectedProjectItemService selectedProjectItemService, ProjectItemHandle projectItemHandle, IEnumerable<ProjectItemSummaryItem> projectItemSummaryItems, IEnumerable<IProjectItemViewModel>? children = null, IEnumerable<IProjectItemViewModel>? subsets = null, bool isEnabled = true) : base(domainEventPublisher, projectItemHandleService, selectedProjectItemService, projectItemHandle, projectItemSummaryItems, children, subsets, isEnabled)
        {
            _selectionConfiguration = selectionConfiguration;
            _selectionConfiguration.ConfigurationChanged += _onSelectionChanged;
            _selectedProjectItemService.SelectedProjectItemChanged += _selectedProjectItemChangedEventHandler;
            FailedHardConditionsIndicatorViewModel = failedHardConditionsIndicatorViewModel;
            FailedSoftConditionsIndicatorViewModel = failedSoftConditionsIndicatorViewModel;
            this.ItemName = itemName;
        }

        public override void Dispose()
        {
            // Runs base cleanup first, then removes this class's two subscriptions and disposes
            // the two indicators it was given. With the indicator classes shown, that detaches
            // them from the results' update event.
            base.Dispose();
            _selectedProjectItemService.SelectedProjectItemChanged -= _selectedProjectItemChangedEventHandler;
            _selectionConfiguration.ConfigurationChanged -= _onSelectionChanged;
            FailedHardConditionsIndicatorViewModel.Dispose();
            FailedSoftConditionsIndicatorViewModel.Dispose();
        }
    }
}

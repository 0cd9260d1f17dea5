/*
 * Drives a toggle button that adds a project item to, or removes it from, the widget of the
 * current tab. _updateState recomputes the button from the current tab's context whenever the tab
 * changes, or when the project display service reports a context-button change for this same
 * handle. The button then shows Add or Remove, and it is visible only when the widget supports the
 * item. A click runs the matching widget action, flips the button locally and notifies the project
 * display service. Dispose must be called to detach the two event subscriptions taken in the
 * constructor.
 */
using Application.Services.Actions.WidgetActions;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using WellaRia.ValueObjects;
using IdsInfrastructure.Services.ProjectItems;
using GUI.Services.Project;
using IdsInfrastructure.Services.Tabs;
using IdsInfrastructure.Services.Windows;
using Microsoft.Extensions.Logging;
using ReactiveUI;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace GUI.ViewModels.ProjectItems
{
    public class DisplayItemInWidgetButtonViewModel
        : IDisplayItemInWidgetButtonViewModel
    {
        private ILogger<DisplayItemInWidgetButtonViewModel> _logger;

        private IProjectDisplayService _projectService;
        private ITabService _tabService;
        private ProjectItemHandle _projectItemHandle;

        private AddProjectItemToWidgetAction _addProjectItemToWidgetAction;
        private RemoveProjectItemFromWidgetAction _removeProjectItemFromWidgetAction;
        /// <summary>
        /// Whether the current tab's context already lists this item; together with
        /// _currentWidgetSupportsProjectItem it picks the button mode.
        /// </summary>
        private bool _projectItemInContext;
        private bool _currentWidgetSupportsProjectItem;


        private ILoadingPromptDialogWindowService _loadingPrompt;

        public bool IsEnabled { get; private set; } = true;

        public DisplayItemInWidgetButtonViewModel(ILogger<DisplayItemInWidgetButtonViewModel> logger, IProjectDisplayService projectService, ITabService tabService, ProjectItemHandle projectItemHandle, ILoadingPromptDialogWindowService loadingPrompt, AddProjectItemToWidgetAction addProjectItemToWidgetAction, RemoveProjectItemFromWidgetAction removeProjectItemFromWidgetAction)
        {
            _addProjectItemToWidgetAction = addProjectItemToWidgetAction;
            _removeProjectItemFromWidgetAction = removeProjectItemFromWidgetAction;
            _logger = logger;
            _loadingPrompt = loadingPrompt;

            _projectService = projectService;
            // Both services keep a reference to this instance through these handlers until Dispose
            // removes them.
            _projectService.ProjectItemContextButtonChanged += _projectItemContextButtonChangedHandler;
            _tabService = tabService;
            _projectItemHandle = projectItemHandle;
            _tabService.CurrentTabChanged += _currentTabChangedEventHandler;


            // Sets the initial mode and visibility from whichever tab is current at construction;
            // a null tab leaves the button hidden.
            _updateState(_tabService.CurrentTab);
        }

        private void _projectItemContextButtonChangedHandler(object? sender, ProjectItemHandle? item)
        {
            // A null handle, or the handle of another item, is ignored, so each button reacts only
            // to its own item.
            if (item != null)
            {
                if (item == _projectItemHandle)
                {
                    _updateState(_tabService.CurrentTab);
                }
            }
        }

        private void _updateState(TabHandle? currentTabHandle)
        {
            // With no current tab there is no context to read, so both flags are cleared and the
            // button is hidden before the tab service is asked for anything.
            if (currentTabHandle == null)
            {
                _projectItemInContext = false;
                _currentWidgetSupportsProjectItem = false;
                IsVisible = false;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(IsVisible)));
                return;
            }

            var tabContext = _tabService.GetTabContext(currentTabHandle.Value);

            _projectItemInContext = tabContext.ProjectItemsInContext.Contains(_projectItemHandle);

            _currentWidgetSupportsProjectItem = tabContext.WidgetContext.SupportsProjectItem(_projectItemHandle);

            // Mode table: in context and supported gives Remove; not in context and supported
            // gives Add. When the item is unsupported, neither branch runs, so Command, Text and
            // ToolTip keep their previous values while the button is hidden.
            if (_projectItemInContext && _currentWidgetSupportsProjectItem)
            {
                _becomeRemoveButton();
            }
            else if (!_projectItemInContext && _currentWidgetSupportsProjectItem)
            {
                _becomeAddButton();
            }

            if (!_currentWidgetSupportsProjectItem)
            {
                IsVisible = false;
            }
            else
            {
                IsVisible = true;
            }
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(IsVisible)));
        }

        public ICommand Command { get; private set; }
        public IImage Image { get; }
        public string Text { get; private set; }
        public string ToolTip { get; private set; }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public bool CanAdd { get; private set; }
        public bool IsVisible { get; private set; }

        private void _becomeAddButton()
        {
            // A new command is built on each mode switch and announced through PropertyChanged, so
            // a bound button picks up the current action.
            Command = ReactiveCommand.CreateFromTask(_addToContext);
            Text = "Add";
            ToolTip = "Add item to widget";
            CanAdd = false;
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(Command)));
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(Text)));
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(ToolTip)));
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(CanAdd)));
        }

        private void _becomeRemoveButton()
        {
            Command = ReactiveCommand.CreateFromTask(_removeFromContext);
            Text = "Remove";
            ToolTip = "Remove item from widget";
            CanAdd = true;
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(Command)));
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(Text)));
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(ToolTip)));
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(CanAdd)));
        }

        private void _currentTabChangedEventHandler(object? sender, TabHandle? tabHandle)
        {
            _updateState(tabHandle);
        }

        private async Task _addToContext()
        {
            // The widget action runs through Task.Run and is awaited before the flag and mode
            // change, so the button turns into Remove only after the call returns. If the call
            // throws, the method ends early and the button stays in Add mode.
            await Task.Run(() => _addProjectItemToWidgetAction.AddProjectItemToCurrentWidgetAsync(_projectItemHandle));
            _projectItemInContext = true;
            _becomeRemoveButton();
            // Notifies the project display service about this handle. If that raises
            // ProjectItemContextButtonChanged for this handle, the handler above re-reads the tab
            // context and recomputes the mode.
            _projectService.ProjectItemContextButtonNeedsUpdate(_projectItemHandle);
        }

        private async Task _removeFromContext()
        {
            // Mirrors _addToContext: the button turns back into Add only after the remove action
            // completes.
            await Task.Run(() => _removeProjectItemFromWidgetAction.RemoveProjectItemFromCurrentWidgetAsync(_projectItemHandle));
            _projectItemInContext = false;
            _becomeAddButton();
            _projectService.ProjectItemContextButtonNeedsUpdate(_projectItemHandle);
        }

        public void Dispose()
        {
            // Detaches from both services; without this, the services keep invoking a view model
            // that is no longer shown.
            _projectService.ProjectItemContextButtonChanged -= _projectItemContextButtonChangedHandler;
            _tabService.CurrentTabChanged -= _currentTabChangedEventHandler;
        }
    }
}

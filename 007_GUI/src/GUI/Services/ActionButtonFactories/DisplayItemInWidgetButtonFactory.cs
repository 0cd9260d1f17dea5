/*
 * Builds the view model for the button that shows a project item in a widget, handing it the
 * actions that add the item to a widget and remove it from one. The services and both actions are
 * captured once through the constructor and shared by every view model the factory creates. Each
 * call wraps the item in a fresh handle before building the view model.
 */
using Application.Services.Actions.WidgetActions;
using GUI.ViewModels.ProjectItems;
using WellaRia.Entities;
using WellaRia.Services.ProjectItem;
using IdsInfrastructure.Services.ProjectItems;
using GUI.Services.Project;
using IdsInfrastructure.Services.Tabs;
using IdsInfrastructure.Services.Windows;
using Microsoft.Extensions.Logging;

namespace GUI.Services.ActionButtonFactories;

public class DisplayItemInWidgetButtonFactory : IDisplayItemInWidgetButtonFactory
{
    private IProjectItemHandleService _projectItemHandleService;
    private IProjectDisplayService _projectService;
    private ITabService _tabService;
    private ILoggerFactory _loggerFactory;
    private ILoadingPromptDialogWindowService _loadingPrompt;
    private AddProjectItemToWidgetAction _addProjectItemToWidgetAction;
    private RemoveProjectItemFromWidgetAction _removeProjectItemFromWidgetAction;

    public DisplayItemInWidgetButtonFactory(IProjectItemHandleService projectItemHandleService,
        IProjectDisplayService projectService, ITabService tabService, ILoggerFactory loggerFactory,
        ILoadingPromptDialogWindowService loadingPrompt, AddProjectItemToWidgetAction addProjectItemToWidgetAction,
        RemoveProjectItemFromWidgetAction removeProjectItemFromWidgetAction)
    {
        _projectItemHandleService = projectItemHandleService;
        _projectService = projectService;
        _tabService = tabService;
        _loggerFactory = loggerFactory;
        _loadingPrompt = loadingPrompt;
        _addProjectItemToWidgetAction = addProjectItemToWidgetAction;
        _removeProjectItemFromWidgetAction = removeProjectItemFromWidgetAction;
    }

    /// <summary>
    /// Each call creates a new handle and a new view model, so two calls for the same item give
    /// independent buttons. The logger is created per view model, with that view model's type as
    /// its category.
    /// </summary>
    public IDisplayItemInWidgetButtonViewModel CreateDisplayInWidgetButtonViewModel(IProjectItem projectItem)
    {
        var handle = _projectItemHandleService.CreateHandle(projectItem);
        var vm = new DisplayItemInWidgetButtonViewModel(_loggerFactory.CreateLogger<DisplayItemInWidgetButtonViewModel>(), _projectService, _tabService, handle,_loadingPrompt, _addProjectItemToWidgetAction, _removeProjectItemFromWidgetAction);
        return vm;
    }
}

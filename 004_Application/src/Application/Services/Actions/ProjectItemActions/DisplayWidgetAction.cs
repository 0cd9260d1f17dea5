/*
 * Opens a widget for the selected project item. CanExecute builds a handle for the item and asks
 * the injected widget context whether it supports that handle. ActOnProjectItemAsync clones the
 * same context and passes the clone, with the item's handle, to the display service while a
 * loading dialog is shown. Errors are logged and shown in an error dialog, and the loading dialog
 * is closed on every path.
 */
using WellaRia.Entities;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Services.ProjectItem;
using WellaRia.Services.Projects;
using WellaRia.Services.Repositories;
using WellaRia.ValueObjects;
using IdsInfrastructure.Services.ProjectItems;
using IdsInfrastructure.Services.Widget;
using IdsInfrastructure.Services.Windows;
using Microsoft.Extensions.Logging;

namespace Application.Services.Actions.ProjectItemActions
{
    public class DisplayWidgetAction : ProjectItemAction
    {
        /// <summary>
        /// This is kept here as well as passed to the base, because CanExecute needs it to build a
        /// handle.
        /// </summary>
        private readonly IProjectItemHandleService _projectItemHandleService;
        private readonly IWidgetDisplayService _widgetDisplayService ;
        /// <summary>
        /// This acts as a template: it is queried in CanExecute, and in this class only clones of
        /// it reach the display service.
        /// </summary>
        private readonly IWidgetContext _widgetContext;
        private readonly IWidgetContextFactory _widgetContextFactory;
        private readonly ILoadingPromptDialogWindowService _loadingPrompt;
        private readonly IErrorDialogWindowService _errorDialog;
        private readonly ILogger<DisplayWidgetAction> _logger;

        public DisplayWidgetAction(
            IProjectContext projectContext,
            ISelectedProjectItemService selectedProjectItemService,
            IProjectItemHandleService projectItemHandleService,
            IWidgetDisplayService widgetDisplayService,
            IWidgetContext widgetContext,
            IWidgetContextFactory widgetContextFactory,
            ILoadingPromptDialogWindowService loadingPrompt,
            IErrorDialogWindowService errorDialog,
            ILogger<DisplayWidgetAction> logger) :
            base(projectContext, selectedProjectItemService, projectItemHandleService, logger)
        {
            _projectItemHandleService = projectItemHandleService;
            _widgetDisplayService = widgetDisplayService;
            _widgetContext = widgetContext;
            _widgetContextFactory = widgetContextFactory;
            _loadingPrompt = loadingPrompt;
            _errorDialog = errorDialog;
            _logger = logger;
        }

        protected override bool CanExecute(IProjectItem projectItem)
        {
            // CanExecute receives only the item, so it makes its own handle, while
            // ActOnProjectItemAsync is given one.
            ProjectItemHandle projectItemHandle = _projectItemHandleService.CreateHandle(projectItem);
            return _widgetContext.SupportsProjectItem(projectItemHandle);
        }


        protected override async Task ActOnProjectItemAsync(IUnitOfWork uow,
            IProjectItem projectItem, ProjectItemHandle projectItemHandle)
        {
            try
            {
                _logger.LogInformation("Displaying widget for Project Item...");
                await _loadingPrompt.ShowLoadingPromptDialog("Loading Widget...");

                // Cloning gives each displayed widget its own context object instead of the shared
                // injected one.
                IWidgetContext widgetContext = _widgetContextFactory.CloneWidgetContext(_widgetContext);
                _widgetDisplayService.DisplayWidget(widgetContext, projectItemHandle);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error occurred while displaying widget for project item.");
                await _errorDialog.OpenDialogWindowAsync("Error Displaying Widget", ex);
            }
            finally
            {
                _loadingPrompt.CloseLoadingPromptDialog();
            }
        }
    }
}

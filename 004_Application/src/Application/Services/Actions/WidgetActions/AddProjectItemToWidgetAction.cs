/*
 * Adds a project item handle to the context of whichever tab is current at call time, with a
 * loading dialog shown while the item is added and a log line before and after.
 */
using WellaRia.ValueObjects;
using IdsInfrastructure.Services.Project;
using IdsInfrastructure.Services.Tabs;
using IdsInfrastructure.Services.Windows;
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;

namespace Application.Services.Actions.WidgetActions
{
    public class AddProjectItemToWidgetAction
    {
        private readonly ILoadingPromptDialogWindowService _loadingPrompt;
        private readonly ILogger<AddProjectItemToWidgetAction> _logger;
        private readonly ITabService _tabService;

        public AddProjectItemToWidgetAction(ILoadingPromptDialogWindowService loadingPrompt, ILogger<AddProjectItemToWidgetAction> logger , ITabService tabService)
        {
            _loadingPrompt = loadingPrompt;
            _logger = logger;
            _tabService = tabService;
        }

        public async Task AddProjectItemToCurrentWidgetAsync(ProjectItemHandle projectItemHandle)
        {
            _logger.LogInformation("Adding project item to widget context...");
            await _loadingPrompt.ShowLoadingPromptDialog("Adding project item to widget...");

            try
            {
                // If adding throws, the finally block still closes the dialog and the exception
                // propagates to the caller, so the completion message below is not logged.
                _tabService.GetTabContext(_tabService.CurrentTab.Value).AddProjectItemToContext(projectItemHandle);
            }
            finally
            {
                _loadingPrompt.CloseLoadingPromptDialog();
            }
            _logger.LogInformation("Project item added to widget context.");
        }
    }
}

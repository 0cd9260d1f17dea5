/*
 * Removes a project item handle from the context of the tab that is current at call time, while a
 * loading dialog is shown.
 */
using WellaRia.ValueObjects;
using IdsInfrastructure.Services.Project;
using IdsInfrastructure.Services.Tabs;
using IdsInfrastructure.Services.Windows;
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;

namespace Application.Services.Actions.WidgetActions
{
    public class RemoveProjectItemFromWidgetAction
    {
        private readonly ILoadingPromptDialogWindowService _loadingPrompt;
        private readonly ITabService _tabService;

        public RemoveProjectItemFromWidgetAction(ILoadingPromptDialogWindowService loadingPrompt, ILogger<RemoveProjectItemFromWidgetAction> logger, ITabService tabService)
        {
            _loadingPrompt = loadingPrompt;
            _tabService = tabService;
        }

        public async Task RemoveProjectItemFromCurrentWidgetAsync(ProjectItemHandle projectItemHandle)
        {
            await _loadingPrompt.ShowLoadingPromptDialog("Removing project item from widget...");
            try
            {
                // The finally block closes the dialog whether or not removal throws, and any
                // exception propagates to the caller.
                _tabService.GetTabContext(_tabService.CurrentTab.Value).RemoveProjectItemFromContext(projectItemHandle);
            }
            finally
            {
                _loadingPrompt.CloseLoadingPromptDialog();
            }
        }
    }
}

/*
 * Asks the user for a CSV target path and exports the blockade summary there. Any failure from the
 * prompt or the export is reported in an error dialog instead of being rethrown.
 */
using System;
using System.Threading.Tasks;
using Application.Services.Actions.UserInputPrompts;
using IdsInfrastructure.Services.Widget;
using IdsInfrastructure.Services.Windows;

namespace Application.Services.Actions.WidgetActions
{
    public class ExportBlockadeSummaryCsvAction
    {

        BlockadeSummaryWidgetContext _blockadeSummaryWidget;
        IUserSelectBlockadeSummaryCsvPathPrompt _blockadeSummaryPathPrompt;
        IErrorDialogWindowService _errorDialogWindowService;

        public ExportBlockadeSummaryCsvAction(BlockadeSummaryWidgetContext blockadeSummaryWidget, IUserSelectBlockadeSummaryCsvPathPrompt blockadeSummaryPathPrompt, IErrorDialogWindowService errorDialogWindowService)
        {
            _blockadeSummaryWidget = blockadeSummaryWidget;
            _blockadeSummaryPathPrompt = blockadeSummaryPathPrompt;
            _errorDialogWindowService = errorDialogWindowService;
        }

        public async Task ExportToCsvAsync()
        {
            try
            {
                var targetPath = await _blockadeSummaryPathPrompt.PromptUserAsync();
                // A null path ends the action without exporting and without showing an error.
                if (targetPath is null)
                    return;

                // Task.Run unwraps the task returned by the async lambda, so this await waits for
                // the export to finish and its exceptions reach the catch below.
                await Task.Run(() => _blockadeSummaryWidget.ExportToCsvAsync(targetPath));
            }
            catch (Exception ex)
            {
                await _errorDialogWindowService.OpenDialogWindowAsync("Error exporting blockade summary to CSV", ex);
            }
        }
    }
}

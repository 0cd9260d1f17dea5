/*
 * Lets the user rename the title of a graph widget. The current title is offered in a name prompt,
 * and a valid new name is written into the histogram or scatter plot configuration, then pushed
 * back through that widget's own update method. Cancelling or entering an invalid name leaves the
 * widget unchanged. Errors while applying the name are logged and shown in an error dialog.
 */
using Application.Services.Actions.UserInputPrompts;
using GUI.ViewModels.DialogWindows;
using WellaRia.Entities.Measurements;
using IdsInfrastructure.Services.Widget;
using IdsInfrastructure.Services.Windows;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace Application.Services.Actions.WidgetActions
{
    public class RenamePlotTitleAction : IRenamePlotTitleAction
    {
        IUserEditNamePrompt _userNamePrompt;
        IErrorDialogWindowService _errorDialog;
        ILogger<RenamePlotTitleAction> _logger;

        public RenamePlotTitleAction(IUserEditNamePrompt userNamePrompt, IErrorDialogWindowService errorDialog, ILogger<RenamePlotTitleAction> logger)
        {
            _userNamePrompt = userNamePrompt;
            _errorDialog = errorDialog;
            _logger = logger;
        }

        public async Task ExecuteAsync(IGraphWidgetContext graphWidgetContext)
        {
            // The current title and the word Plot are passed to the prompt; a null result is
            // treated as cancellation and only logged.
            var editConfig = await _userNamePrompt.PromptUserAsync(graphWidgetContext.WidgetTitle, "Plot");

            if (editConfig == null)
            {
                _logger.LogInformation("User cancelled renaming plot title");
                return;
            }

            // An invalid configuration is dropped without any message to the user.
            if (editConfig.ConfigurationIsValid())
            {
                // Only the update step is guarded here; exceptions from the prompt itself reach
                // the caller.
                try
                {
                    // Dispatch is on the runtime type of the context. Any other graph widget
                    // context matches no case and is left as it is.
                    switch (graphWidgetContext)
                    {
                        case HistogramWidgetContext histogramWidgetContext:
                            var histogramConfig = histogramWidgetContext.HistogramConfiguration;
                            histogramConfig.Title = editConfig.ItemName;
                            histogramWidgetContext.UpdateHistogramConfiguration(histogramConfig);
                            break;
                        case ScatterPlotWidgetContext scatterPlotWidgetContext:
                            var scatterPlotConfig = scatterPlotWidgetContext.ScatterPlotConfiguration;
                            scatterPlotConfig.Title = editConfig.ItemName;
                            scatterPlotWidgetContext.UpdateScatterPlotConfiguration(scatterPlotConfig);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Error renaming plot title.");
                    await _errorDialog.OpenDialogWindowAsync("Error Renaming Plot Title", ex);
                }

               
            }
        }
    }
}

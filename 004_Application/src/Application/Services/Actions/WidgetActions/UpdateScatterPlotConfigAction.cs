/*
 * Applies a new scatter plot configuration to a scatter plot widget context under a loading
 * dialog, then logs the settings the context holds afterwards. Errors are swallowed after logging,
 * so callers awaiting the task never see them. The dialog is closed in finally on every path.
 */
using WellaRia.Other.Widgets;
using IdsInfrastructure.Services.Widget;
using IdsInfrastructure.Services.Windows;
using Microsoft.Extensions.Logging;

namespace Application.Services.Actions.WidgetActions
{
    public class UpdateScatterPlotConfigAction
    {
        private readonly ILoadingPromptDialogWindowService _loadingPrompt;
        private readonly ILogger<UpdateScatterPlotConfigAction> _logger;

        public UpdateScatterPlotConfigAction(ILoadingPromptDialogWindowService loadingPrompt,
            ILogger<UpdateScatterPlotConfigAction> logger)
        {
            _loadingPrompt = loadingPrompt;
            _logger = logger;
        }

        /// <summary>
        /// The dialog show is awaited before the update, so it is visible while the context
        /// changes.
        /// </summary>
        public async Task UpdateScatterPlotConfigAsync(ScatterPlotConfiguration config, ScatterPlotWidgetContext widgetContext)
        {
            try
            {
                await _loadingPrompt.ShowLoadingPromptDialog("updating scatter plot configuration...");
                widgetContext.UpdateScatterPlotConfiguration(config);
                // The values come from the context after the update, not from the config argument.
                _logger.LogInformation($"Updated scatter configuration. " +
                                       $"Title={widgetContext.ScatterPlotConfiguration.Title}," +
                                       $"xAxisLabel={widgetContext.ScatterPlotConfiguration.XAxisLabel}, " +
                                       $"yAxisLabel={widgetContext.ScatterPlotConfiguration.YAxisLabel}, " +
                                       $"particleSizeUnit={widgetContext.ScatterPlotConfiguration.ParticleSizeUnit}, " +
                                       $"scatterPlotType={widgetContext.ScatterPlotConfiguration.ScatterPlotType}, " +
                                       $"legendPosition={widgetContext.ScatterPlotConfiguration.LegendPosition}");
            }
            catch (Exception ex)
            {
                // No error dialog is shown and nothing is rethrown, so a failed update looks like
                // success to the caller.
                _logger.LogError(ex, "Error occurred while updating scatter plot configuration.");
            }
            finally
            {
                _loadingPrompt.CloseLoadingPromptDialog();
            }
        }
    }
}

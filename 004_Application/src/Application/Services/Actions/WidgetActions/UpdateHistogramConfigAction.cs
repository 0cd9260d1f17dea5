/*
 * Applies a new histogram configuration to a histogram widget context while a loading dialog is
 * shown, then logs the settings the context holds. Failures are only logged, with no error dialog.
 * The loading dialog is closed in finally whether or not the update succeeds.
 */
using WellaRia.Other.Widgets;
using IdsInfrastructure.Services.Widget;
using IdsInfrastructure.Services.Windows;
using Microsoft.Extensions.Logging;

namespace Application.Services.Actions.WidgetActions
{
    public class UpdateHistogramConfigAction
    {
        private readonly ILoadingPromptDialogWindowService _loadingPrompt;
        private readonly ILogger<UpdateHistogramConfigAction> _logger;

        public UpdateHistogramConfigAction(ILoadingPromptDialogWindowService loadingPrompt, ILogger<UpdateHistogramConfigAction> logger) 
        { 
            _loadingPrompt = loadingPrompt;
            _logger = logger;
        }

        /// <summary>
        /// Showing the dialog is awaited first, so the dialog is already up while the context is
        /// updated.
        /// </summary>
        public async Task UpdateHistogramConfigAsync(HistogramConfiguration config, HistogramWidgetContext widgetContext)
        {
            try
            {
                await _loadingPrompt.ShowLoadingPromptDialog("updating histogram configuration...");
                widgetContext.UpdateHistogramConfiguration(config);
                // The values are read back from the context after the update, not from the config
                // argument, so the log records what the context actually holds.
                _logger.LogInformation($"Updated histogram configuration. " +
                                       $"Title = {widgetContext.HistogramConfiguration.Title}, " +
                                       $"xAxisLabel={widgetContext.HistogramConfiguration.XAxisLabel}, " +
                                       $"yAxisLabel={widgetContext.HistogramConfiguration.YAxisLabel}, " +
                                       $"binSize={widgetContext.HistogramConfiguration.BinSize}, " +
                                       $"automaticBinSize={widgetContext.HistogramConfiguration.AutomaticBinSize}, " +
                                       $"histogramType={widgetContext.HistogramConfiguration.HistogramType}, " +
                                       $"particleSizeUnit={widgetContext.HistogramConfiguration.ParticleSizeUnit}, " +
                                       $"unitType={widgetContext.HistogramConfiguration.UnitType}, " +
                                       $"legend location = {widgetContext.HistogramConfiguration.LegendPosition}");
            }
            catch (Exception ex)
            {
                // Nothing is shown to the user here, and the exception is not rethrown, so the
                // caller's await completes normally even when the update fails.
                _logger.LogError(ex, "Error occurred while updating histogram configuration.");
            }
            finally
            {
                _loadingPrompt.CloseLoadingPromptDialog();
            }
        }
    }
}

/*
 * Saves a batch of graph configurations on a worker thread while a loading dialog is shown, then
 * raises ProjectItemGraphConfigsUpdated. Each call creates a fresh config service from the
 * factory, saves the configs in list order and disposes the service when done. The event is raised
 * only if every save succeeded. Any exception, including one thrown by an event handler, is shown
 * in an error dialog and is not rethrown. The loading dialog is closed in every case.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IdsInfrastructure.DataStructures.Widgets;
using IdsInfrastructure.Services.Widget.Graphing;
using IdsInfrastructure.Services.Windows;

namespace Application.Services.Actions.ProjectActions
{
    /// <summary>
    ///     Service responsible for updating project item graph configurations.
    /// </summary>
    public class ProjectItemGraphConfigurationService
    {
        private readonly IProjectItemGraphConfigServiceFactory m_GraphConfigServiceFactory;
        private readonly ILoadingPromptDialogWindowService m_LoadingPrompt;
        private readonly IErrorDialogWindowService m_ErrorDialog;

        public ProjectItemGraphConfigurationService(IProjectItemGraphConfigServiceFactory graphConfigServiceFactory, ILoadingPromptDialogWindowService loadingPrompt, IErrorDialogWindowService errorDialog)
        {
            m_GraphConfigServiceFactory = graphConfigServiceFactory;
            m_LoadingPrompt = loadingPrompt;
            m_ErrorDialog = errorDialog;
        }

        public async Task UpdateProjectItemGraphConfigsAsync(List<ProjectItemGraphConfig> graphConfigs)
        {
            // The awaits inside Task.Run carry no UI context, so the event below is raised on a
            // thread-pool thread and any handler touching UI must marshal itself.
            await Task.Run(async () =>
            {
                try
                {
                    // Display the loading prompt while we update the graph configs
                    await m_LoadingPrompt.ShowLoadingPromptDialog("Updating graph...");

                    // Update the graph configs in the project context
                    using (ProjectItemGraphConfigService graphConfigService = m_GraphConfigServiceFactory.CreateGraphConfigService())
                    {
                        foreach (ProjectItemGraphConfig config in graphConfigs)
                        {
                            graphConfigService.SaveGraphConfig(config);
                        }

                        // The event is raised inside the using block, before the service is
                        // disposed. An empty list still raises it.
                        ProjectItemGraphConfigsUpdated?.Invoke(this, EventArgs.Empty);
                    }
                }
                catch (Exception ex)
                {
                    // If something goes wrong, show an error dialog
                    await m_ErrorDialog.OpenDialogWindowAsync(heading: "Error updating graph...", exception: ex);
                }
                finally
                {
                    // Close the loading prompt dialog
                    m_LoadingPrompt.CloseLoadingPromptDialog();
                }
            });
        }
                
        /// <summary>
        /// The event is null when nothing is subscribed, hence the null-conditional invoke.
        /// </summary>
        public event EventHandler? ProjectItemGraphConfigsUpdated;
    }
}

/*
 * Exports the project's summary statistics as two CSV files, one for recordings and one for
 * calibrated measurements, into a folder the user picks. The whole flow, from the folder prompt
 * through both exports, runs inside Task.Run while a loading dialog is shown. Errors are logged
 * and shown in an error dialog instead of reaching the caller.
 */
using Application.Services.Actions.UserInputPrompts;
using WellaRia.Services.Projects;
using IdsInfrastructure.Services.Windows;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Application.Services.Actions.ProjectActions
{
    public class ExportAllStatisticsAction : IProjectAction
    {
        private readonly SummaryStatsDataService _summaryStatsDataService;
        private readonly IErrorDialogWindowService _errorDialogWindowService;
        private readonly ILoadingPromptDialogWindowService _loadingPromptDialogWindowService;
        private readonly IUserSelectSummaryStatsCsvDirectoryPrompt _userSelectSummaryStatsCsvDirectoryPrompt;
        private readonly IProjectContext _projectContext;
        private readonly ILogger<ExportAllStatisticsAction> _logger;
        public ExportAllStatisticsAction(
            SummaryStatsDataService summaryStatsDataService,
            IErrorDialogWindowService errorDialogWindowService,
            ILoadingPromptDialogWindowService loadingPromptDialogWindowService,
            IUserSelectSummaryStatsCsvDirectoryPrompt userSelectSummaryStatsCsvDirectoryPrompt,
            IProjectContext projectContext,
            ILogger<ExportAllStatisticsAction> logger)
        {
            _summaryStatsDataService = summaryStatsDataService;
            _errorDialogWindowService = errorDialogWindowService;
            _loadingPromptDialogWindowService = loadingPromptDialogWindowService;
            _userSelectSummaryStatsCsvDirectoryPrompt = userSelectSummaryStatsCsvDirectoryPrompt;
            _projectContext = projectContext;
            _logger = logger;
        }

        public bool CanExecute()
        {
            return _projectContext.ProjectContextIsSet;
        }

        public async Task ExecuteAsync()
        {
            // With no project open this throws rather than returning quietly.
            if (!CanExecute())
            {
                throw new InvalidOperationException("Cannot import recordings with no project open.");
            }

            await Task.Run(async () =>
            {
                try
                {
                    string userChosenDirectory = await _userSelectSummaryStatsCsvDirectoryPrompt.PromptUserAsync();
                    // A null directory ends the action before the loading dialog opens; the
                    // finally block still runs.
                    if (userChosenDirectory == null) return;
                    
                    await _loadingPromptDialogWindowService.ShowLoadingPromptDialog("Exporting All Statistics...");

                    string projectName = _projectContext.CurrentProject.ProjectName;

                    // Both file names share one timestamp, and the time uses hyphens rather than
                    // colons, which Windows file names cannot contain. For example, project P
                    // gives "P Recordings <timestamp>.csv" and "P Calibrated Measurements
                    // <timestamp>.csv".
                    string timeStamp = System.DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss");

                    string fileName1 = projectName + " Recordings " + timeStamp + ".csv";
                    string path1 = Path.Combine(userChosenDirectory, fileName1);
                    // The exports run one after the other, so if the recordings export throws, the
                    // calibrated measurements file is not written.
                    await _summaryStatsDataService.ExportRecordingsSummaryStatsToCsvAsync(path1);

                    string fileName2 = projectName + " Calibrated Measurements " + timeStamp + ".csv";
                    string path2 = Path.Combine(userChosenDirectory, fileName2);
                    await _summaryStatsDataService.ExportCalibratedMeasurementsSummaryStatsToCsvAsync(path2);
                }
                catch (Exception ex)
                {
                    _loadingPromptDialogWindowService.CloseLoadingPromptDialog();
                    _logger.LogError(ex, "Error occurred while exporting all statistics.");
                    await _errorDialogWindowService.OpenDialogWindowAsync("Error exporting all statistics", ex);
                }
                finally
                {
                    // Runs on every path, including the early return when no directory was chosen.
                    _loadingPromptDialogWindowService.CloseLoadingPromptDialog();
                }
            });
        }
    }
}

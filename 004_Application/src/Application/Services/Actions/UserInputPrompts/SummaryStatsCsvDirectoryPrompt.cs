/*
 * Asks the user for a folder by showing a save-file dialog with a .csv extension and returning
 * only the directory part of the chosen path. The file name typed in the dialog is discarded.
 */
using System.Threading.Tasks;
using IdsInfrastructure.Services.Windows;
using Microsoft.Extensions.Logging;

namespace Application.Services.Actions.UserInputPrompts
{
    public interface IUserSelectSummaryStatsCsvDirectoryPrompt
    {
        Task<string> PromptUserAsync();
    }
    
    public class UserSelectSummaryStatsCsvDirectoryPrompt : IUserSelectSummaryStatsCsvDirectoryPrompt
    {
        private readonly ISaveFileDialogWindowService _saveFileDialogWindowService;
        private readonly ILogger<UserSelectSummaryStatsCsvDirectoryPrompt> _logger;

        public UserSelectSummaryStatsCsvDirectoryPrompt(ISaveFileDialogWindowService saveFileDialogWindowService, ILogger<UserSelectSummaryStatsCsvDirectoryPrompt> logger)
        {
            _saveFileDialogWindowService = saveFileDialogWindowService;
            _logger = logger;
        }

        public async Task<string> PromptUserAsync()
        {
            _saveFileDialogWindowService.FileExtension = ".csv";

            await _saveFileDialogWindowService.OpenSaveFileDialogWindow();

            var selectedFileName = _saveFileDialogWindowService.FullFilePath;
            // Path.GetDirectoryName returns null for a null path, which ExportAllStatisticsAction
            // treats as no folder chosen and stops.
            var directory = System.IO.Path.GetDirectoryName(selectedFileName);

            _logger.LogInformation("{Class}:{Method}: Selected directory is: {Directory}", 
                nameof(UserSelectSummaryStatsCsvDirectoryPrompt), nameof(PromptUserAsync), directory);
            
            return directory;
        }
    }
}

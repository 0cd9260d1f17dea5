/*
 * Opens a folder picker on the main window, starting at the current project's directory. It
 * returns the local path of the folder the user picks for exporting summary statistics, or null.
 */
using Application.Services.Actions.UserInputPrompts;
using Avalonia;
using Avalonia.Platform.Storage;
using WellaRia.Services.Projects;
using System.Linq;
using System.Threading.Tasks;
using GUI.Utilities;

namespace GUI.Services.UserInputPrompts
{
    public class UserSelectSummaryStatsCsvDirectoryPrompt : IUserSelectSummaryStatsCsvDirectoryPrompt
    {
        private readonly MainWindowContainerService _mainWindowContainerService;
        private readonly IProjectContext _projectContext;

        public UserSelectSummaryStatsCsvDirectoryPrompt(MainWindowContainerService mainWindowContainerService, IProjectContext projectContext)
        {
            _mainWindowContainerService = mainWindowContainerService;
            _projectContext = projectContext;
        }

        public async Task<string?> PromptUserAsync()
        {
            // A current project is required here: if CurrentProject is null or not an IProject,
            // this access throws before any dialog opens.
            var projectDirectoryPath = (_projectContext.CurrentProject as IProject)!.ProjectDirectoryPath;

            var selectedDirectories = await _mainWindowContainerService.MainWindowInstance.StorageProvider.OpenFolderPickerAsync(new FolderPickerOpenOptions
            {
                Title = "Select Directory to Export Summary Statisitics",
                AllowMultiple = false,

                // To open at project's root folder. 
                SuggestedStartLocation = await _mainWindowContainerService.MainWindowInstance.StorageProvider.TryGetFolderFromPathAsync(projectDirectoryPath),
            });
            // Null comes back when the picker is cancelled, returns no folders, or the folder has
            // no local path.
            return
                selectedDirectories?.FirstOrDefault() is { } selectedDirectory
                    ? selectedDirectory.TryGetLocalPath()
                    : null;
        }
    }
}

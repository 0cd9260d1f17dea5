/*
 * Lets the user pick one project folder in a folder dialog on the main window. It returns the
 * folder's local path, or null when nothing is picked or the folder has no local path.
 */
using Application.Services.Actions.UserInputPrompts;
using Avalonia;
using Avalonia.Platform.Storage;
using GUI.Utilities;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace GUI.Services.UserInputPrompts
{
    public class UserSelectProjectDirectoryPrompt : IUserSelectProjectDirectoryPrompt
    {
        private readonly MainWindowContainerService _mainWindowContainerService;

        public UserSelectProjectDirectoryPrompt(MainWindowContainerService mainWindowContainerService)
        {
            _mainWindowContainerService = mainWindowContainerService;
        }

        public async Task<string?> PromptUserAsync()
        {
            var topLevel = _mainWindowContainerService.MainWindowInstance;

            // Start options off using the data directory inside Documents if there is one,
            // otherwise Documents.
            var storageProvider = topLevel.StorageProvider;
            var documentsFolder = await storageProvider.TryGetWellKnownFolderAsync(WellKnownFolder.Documents);
            var defaultSaveLocation = documentsFolder?.TryGetLocalPath();
            // If Documents has no local path, no candidate is formed and the existence check is
            // skipped.
            var candidateDataDirectory = defaultSaveLocation is null ? null : Path.Combine(defaultSaveLocation, "Brirorex Data");
            // The data folder under Documents is suggested only if it already exists on disk.
            // Otherwise the picker starts in Documents itself, or with no suggestion when
            // Documents cannot be found.
            var startLocation = (candidateDataDirectory is not null && Directory.Exists(candidateDataDirectory))
                ? await storageProvider.TryGetFolderFromPathAsync(candidateDataDirectory)
                : null;

            var selectedDirectories = await storageProvider.OpenFolderPickerAsync(new FolderPickerOpenOptions
            {
                Title = "Select Project Directory",
                AllowMultiple = false,
                SuggestedStartLocation = startLocation ?? documentsFolder,
            });

            // AllowMultiple is false, so only the first entry matters.
            return selectedDirectories?.FirstOrDefault()?.TryGetLocalPath() ?? null;
        }
    }
}

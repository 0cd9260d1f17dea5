/*
 * Opens the main window's folder picker, starting in the Documents folder when the platform can
 * resolve it, and returns the chosen folder's local path.
 */
using System.Linq;
using System.Threading.Tasks;
using Application.Services.Actions.UserInputPrompts;
using Avalonia.Controls;
using Avalonia.Platform.Storage;


namespace GUI.Services.UserInputPrompts;

    public class UserSelectNewProjectDirectoryPrompt : IUserSelectNewProjectDirectoryPrompt
    {
        private Utilities.MainWindowContainerService _mainWindowContainerService;

        public UserSelectNewProjectDirectoryPrompt(Utilities.MainWindowContainerService mainWindowContainerService)
        {
            _mainWindowContainerService = mainWindowContainerService;
        }

        public async Task<string?> PromptUserAsync()
        {
            // The container service must already hold a main window, since its storage provider
            // hosts the dialog.
            var storageProvider = _mainWindowContainerService.MainWindowInstance.StorageProvider;

            var options = new FolderPickerOpenOptions
            {
                Title = "Select Project Directory",
                AllowMultiple = false,
                SuggestedStartLocation = await _mainWindowContainerService.MainWindowInstance.StorageProvider.TryGetWellKnownFolderAsync(WellKnownFolder.Documents)
            };

            var result = await storageProvider.OpenFolderPickerAsync(options);

            // Yields null when the picker returns nothing, the user picks nothing, or the chosen
            // folder has no local file-system path.
            return result?.FirstOrDefault()?.TryGetLocalPath();
        }
    }

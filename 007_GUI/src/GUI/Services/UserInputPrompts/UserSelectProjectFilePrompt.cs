/*
 * Opens the main window's file picker for a single project file and returns its local path, or
 * null when nothing usable was picked.
 */
using System.Linq;
using System.Threading.Tasks;
using Application.Services.Actions.UserInputPrompts;
using Avalonia.Controls;
using Avalonia.Platform.Storage;


namespace GUI.Services.UserInputPrompts;

    public class UserSelectProjectFilePrompt : IUserSelectProjectFilePrompt
    {
        private Utilities.MainWindowContainerService _mainWindowContainerService;

        public UserSelectProjectFilePrompt(Utilities.MainWindowContainerService mainWindowContainerService)
        {
            _mainWindowContainerService = mainWindowContainerService;
        }

        public async Task<string?> PromptUserAsync()
        {
            var storageProvider = _mainWindowContainerService.MainWindowInstance.StorageProvider;

            // With AllowMultiple off at most one file comes back, and the filter offers only names
            // matching the *.Idsproj pattern.
            var options = new FilePickerOpenOptions
            {
                Title = "Open IDS Project",
                AllowMultiple = false,
                FileTypeFilter = new[] { new FilePickerFileType("Ids Project") { Patterns = new[] { "*.Idsproj" } } }
            };

            var result = await storageProvider.OpenFilePickerAsync(options);

            // Null results from the picker, an empty selection or an item with no local path all
            // end in a null return.
            return result?.FirstOrDefault()?.TryGetLocalPath();
        }
    }

/*
 * Asks the user, through the main window's save dialog, where to write a blockade summary CSV, and
 * returns the chosen local path or null if the dialog is cancelled. The dialog opens in the
 * current project's directory when the storage provider can resolve it, and otherwise in
 * Documents. It suggests a file name stamped with the local time to the second.
 */
using Application.Services.Actions.UserInputPrompts;
using Avalonia;
using Avalonia.Platform.Storage;
using WellaRia.Services.Projects;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GUI.Utilities;

namespace GUI.Services.UserInputPrompts
{
    public class UserSelectBlockadeSummaryCsvPathPrompt : IUserSelectBlockadeSummaryCsvPathPrompt
    {
        private MainWindowContainerService _mainWindowContainerService;
        private IProjectContext _projectContext;

        public UserSelectBlockadeSummaryCsvPathPrompt(MainWindowContainerService mainWindowContainerService, IProjectContext projectContext)
        {
            _mainWindowContainerService = mainWindowContainerService;
            _projectContext = projectContext;
        }

        public async Task<string?> PromptUserAsync()
        {
            var topLevel = _mainWindowContainerService.MainWindowInstance;

            // Start options off using project's directory if there is one,
            var storageProvider = topLevel.StorageProvider;
            // If the current project is not an IProject or has an empty path, startLocation stays
            // null and the Documents fallback applies.
            var dataDirectory = (_projectContext.CurrentProject as IProject)?.ProjectDirectoryPath;
            var startLocation =
                string.IsNullOrEmpty(dataDirectory)
                    ? null
                    : await storageProvider.TryGetFolderFromPathAsync(dataDirectory);

            // otherwise Documents
            if (startLocation is null)
            {
                // ReSharper disable once RedundantSuppressNullableWarningExpression
                startLocation = await storageProvider.TryGetWellKnownFolderAsync(WellKnownFolder.Documents)!;
            }

			var file = await storageProvider.SaveFilePickerAsync(new FilePickerSaveOptions
			{
				FileTypeChoices = new List<FilePickerFileType>
				{
					new FilePickerFileType("csv")
					{
						// Both lower- and upper-case patterns are listed so that existing files of
						// either case show in the filter.
						Patterns = new[] { "*.csv", "*.CSV" }
					}
				},
				Title = "Select target CSV file",
				SuggestedFileName = $"BlockadeSummary-{DateTime.Now.ToString("dd-MM-yyyy-hh-mm-ss")}.csv",
				SuggestedStartLocation = startLocation
			});

            return file?.Path.LocalPath;
        }
    }
}

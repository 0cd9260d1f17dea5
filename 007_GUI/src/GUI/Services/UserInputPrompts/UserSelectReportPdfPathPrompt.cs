/*
 * Asks the user, through the main window's save dialog, where to write a PDF report, and returns
 * the chosen local path or null on cancel. The dialog starts in the current project's directory
 * when that resolves to a folder, and otherwise in Documents. It filters to PDF files.
 */
using Application.Services.Actions.UserInputPrompts;
using Avalonia;
using Avalonia.Platform.Storage;
using WellaRia.Services.Projects;
using System.Collections.Generic;
using System.Threading.Tasks;
using GUI.Utilities;

namespace GUI.Services.UserInputPrompts
{
    public class UserSelectReportPdfPathPrompt : IUserSelectReportPdfPathPrompt
    {
        private MainWindowContainerService _mainWindowContainerService;
        private IProjectContext _projectContext;

        public UserSelectReportPdfPathPrompt(MainWindowContainerService mainWindowContainerService, IProjectContext projectContext)
        {
            _mainWindowContainerService = mainWindowContainerService;
            _projectContext = projectContext;
        }

        public async Task<string?> PromptUserAsync(string suggestedFileName)
        {
            var topLevel = _mainWindowContainerService.MainWindowInstance;

            // Start options off using project's root directory if there is one,
            var storageProvider = topLevel.StorageProvider;
            var projectDataDirectory = (_projectContext.CurrentProject as IProject)?.ProjectDirectoryPath;
            // An empty or missing project path skips the lookup. A path the storage provider
            // cannot resolve also yields null and falls through to Documents.
            var startLocation =
                string.IsNullOrEmpty(projectDataDirectory)
                    ? null
                    : await storageProvider.TryGetFolderFromPathAsync(projectDataDirectory);

            // otherwise Documents.
            if (startLocation is null)
                // ReSharper disable once RedundantSuppressNullableWarningExpression
                startLocation = await storageProvider.TryGetWellKnownFolderAsync(WellKnownFolder.Documents)!;

			var file = await storageProvider.SaveFilePickerAsync(new FilePickerSaveOptions
			{
				FileTypeChoices = new List<FilePickerFileType>
				{
					new FilePickerFileType("pdf")
					{
						Patterns = new[] { "*.pdf", "*.PDF" }
					}
				},
                DefaultExtension = "pdf",
				Title = "Select target PDF file",
				SuggestedFileName = $"{suggestedFileName}.pdf",
				SuggestedStartLocation = startLocation
			});

            return file?.Path.LocalPath;
        }
    }
}

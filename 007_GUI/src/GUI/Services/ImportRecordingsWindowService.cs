/*
 * Shows a multi-select file picker for archive files to import and returns their local paths. It
 * returns null when the picker result is null. The picker starts in the current project's
 * directory when the current project is an IProject with a non-empty directory path.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Platform.Storage;
using GUI.Utilities;
using WellaRia.Helpers;
using WellaRia.Services.Projects;
using IdsInfrastructure.Services.Windows;

namespace GUI.Services;

public class ImportRecordingsWindowService : IImportRecordingsWindowService
{
    private readonly MainWindowContainerService _mainWindowContainer;
    private readonly IProjectContext _projectContext;

    public ImportRecordingsWindowService(MainWindowContainerService mainWindowContainer, IProjectContext projectContext)
    {
        _mainWindowContainer = mainWindowContainer;
        _projectContext = projectContext;
    }

    public async Task<IEnumerable<string>?> OpenDialogWindowAsync()
    {
        // The null-forgiving operator assumes the main window is attached to a top level that
        // provides a storage provider.
        var topLevel = TopLevel.GetTopLevel(_mainWindowContainer.MainWindowInstance)!;
        var storageProvider = topLevel.StorageProvider;

        // A current project that is not an IProject, or no project at all, leaves projectPath
        // null.
        var projectPath = (_projectContext.CurrentProject as IProject)?.ProjectDirectoryPath;
        // If the folder cannot be resolved, the start location stays null and the platform chooses
        // where the picker opens.
        var suggestedStartLocation = string.IsNullOrEmpty(projectPath) ? null : await storageProvider.TryGetFolderFromPathAsync(projectPath);

        var dialogOptions = new FilePickerOpenOptions
        {
            Title = "Select archive files to import from",
            AllowMultiple = true,
            SuggestedStartLocation = suggestedStartLocation,
            FileTypeFilter = 
            [
                new FilePickerFileType("Archive File")
                {
                    // Only files with these two extensions are listed.
                    Patterns = [ "*.lannerel", "*.idf2" ]
                }
            ]
        };

        var files = await storageProvider.OpenFilePickerAsync(dialogOptions);
        // Picked items without a local path, or with an empty one, are dropped. The query is lazy,
        // so the filtering runs when the caller enumerates it.
        return files?
            .Select(f => f.TryGetLocalPath())
            .OfType<string>()
            .Where(path => path.Length > 0);
    }
}

using System.Collections.Generic;

namespace GUI.Services.UserInputPrompts;

/// <summary>
/// Service for closing the Open Archives Dialog Window
/// </summary>
public interface ISelectArchivesToImportDialogWindowPrompt
{
    /// <summary>
    /// Closes the Dialog Window
    /// </summary>
    /// <param name="selectedArchiveFilePaths">Paths of Archives to import</param>
    void Close(IReadOnlyList<string> selectedArchiveFilePaths);
}

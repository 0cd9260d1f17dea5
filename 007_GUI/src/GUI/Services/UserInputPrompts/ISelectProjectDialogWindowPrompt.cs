namespace GUI.Services.UserInputPrompts;

/// <summary>
/// Service for enabling controlling the opening of the Project Dialog window
/// </summary>
public interface ISelectProjectDialogWindowPrompt
{
    /// <summary>
    /// Closes the Project Dialog Window
    /// </summary>
    /// <param name="selectedProjectFilePath">The file path of the project to load</param>
    void Close(string selectedProjectFilePath);
}

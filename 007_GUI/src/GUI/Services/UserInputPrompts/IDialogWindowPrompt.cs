namespace GUI.Services.UserInputPrompts;

/// <summary>
/// Service for displaying a dialog window to get user input
/// </summary>
public interface IDialogWindowPrompt
{
    /// <summary>
    /// Closes the dialog window
    /// </summary>
    /// <param name="cancelled">True if the user cancelled this action</param>
    void Close(bool cancelled);
}

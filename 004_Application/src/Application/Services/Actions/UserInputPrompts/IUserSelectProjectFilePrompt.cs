namespace Application.Services.Actions.UserInputPrompts;

/// <summary>
/// Prompts the user to select a project file.
/// </summary>
public interface IUserSelectProjectFilePrompt
{
    /// <summary>
    /// Opens the prompt to prompt the user to select a project file.
    /// </summary>
    /// <returns>
    /// The path to the selected project file, or null if the user cancelled.
    /// </returns>
    Task<string?> PromptUserAsync();
}

namespace Application.Services.Actions.UserInputPrompts;

/// <summary>
/// Prompts the user to select a directory for a new project.
/// </summary>
public interface IUserSelectNewProjectDirectoryPrompt
{
    /// <summary>
    /// Prompts the user to select a directory for a new project.
    /// </summary>
    /// <returns>
    /// The path to the selected project directory, or null if the user cancelled.
    /// </returns>
    Task<string?> PromptUserAsync();
}

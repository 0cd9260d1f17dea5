using System.Threading.Tasks;

namespace Application.Services.Actions.UserInputPrompts
{
    /// <summary>
    ///     Asks the user for the folder of the project to open or create.
    /// </summary>
    public interface IUserSelectProjectDirectoryPrompt
    {
        /// <returns>The chosen folder, or null if the user cancelled.</returns>
        Task<string?> PromptUserAsync();
    }
}

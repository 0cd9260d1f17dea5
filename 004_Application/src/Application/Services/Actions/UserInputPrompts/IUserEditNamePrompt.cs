using System.Threading.Tasks;
using GUI.ViewModels.DialogWindows;

namespace Application.Services.Actions.UserInputPrompts
{
    /// <summary>
    ///     Asks the user for a new name (implemented by the GUI's UserEditNamePrompt).
    /// </summary>
    public interface IUserEditNamePrompt
    {
        /// <param name="currentName">The item's current name.</param>
        /// <param name="itemToRename">The type of item being renamed (display only).</param>
        /// <returns>The renaming configuration, or null if renaming was cancelled.</returns>
        Task<IUserDefinedRenamingConfiguration?> PromptUserAsync(string currentName, string itemToRename);
    }
}

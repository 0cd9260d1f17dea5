using System.Collections.Generic;
using System.Threading.Tasks;

namespace Application.Services.Actions.UserInputPrompts
{
    /// <summary>
    ///     Lets the user choose one of several project files in a folder.
    /// </summary>
    public interface IUserSelectProjectFromMultiplePrompt
    {
        /// <returns>The chosen project file, or null if the user cancelled.</returns>
        Task<string?> PromptUserAsync(IEnumerable<string> projectFilePaths);
    }
}

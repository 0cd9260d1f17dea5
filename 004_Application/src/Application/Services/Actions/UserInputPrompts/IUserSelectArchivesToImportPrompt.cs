using System.Collections.Generic;
using System.Threading.Tasks;

namespace Application.Services.Actions.UserInputPrompts
{
    /// <summary>
    ///     Lets the user choose which of the archives found beside a project to import.
    /// </summary>
    public interface IUserSelectArchivesToImportPrompt
    {
        /// <returns>The chosen archive files, or null if the user cancelled.</returns>
        Task<IReadOnlyList<string>?> PromptUserAsync(IEnumerable<string> archiveFilePaths);
    }
}

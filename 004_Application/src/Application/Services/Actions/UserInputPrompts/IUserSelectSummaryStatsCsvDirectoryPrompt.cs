using System.Threading.Tasks;

namespace Application.Services.Actions.UserInputPrompts
{
    /// <summary>
    ///     Asks the user for the folder to export the summary statistics CSV files into.
    /// </summary>
    public interface IUserSelectSummaryStatsCsvDirectoryPrompt
    {
        /// <returns>The chosen folder, or null if the user cancelled.</returns>
        Task<string?> PromptUserAsync();
    }
}

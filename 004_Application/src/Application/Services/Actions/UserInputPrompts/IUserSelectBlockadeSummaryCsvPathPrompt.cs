using System.Threading.Tasks;

namespace Application.Services.Actions.UserInputPrompts
{
    /// <summary>
    ///     Asks the user for the CSV file to export the blockade summary into.
    /// </summary>
    public interface IUserSelectBlockadeSummaryCsvPathPrompt
    {
        /// <returns>The chosen file, or null if the user cancelled.</returns>
        Task<string?> PromptUserAsync();
    }
}

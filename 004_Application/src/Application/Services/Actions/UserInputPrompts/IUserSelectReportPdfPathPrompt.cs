using System.Threading.Tasks;

namespace Application.Services.Actions.UserInputPrompts
{
    /// <summary>
    ///     Asks the user for the PDF file to write a report into.
    /// </summary>
    public interface IUserSelectReportPdfPathPrompt
    {
        /// <returns>The chosen file, or null if the user cancelled.</returns>
        Task<string?> PromptUserAsync(string suggestedFileName);
    }
}

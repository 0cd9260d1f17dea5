using System.Threading.Tasks;

namespace Application.Services.Actions.UserInputPrompts
{
    /// <summary>
    ///     Asks whether to keep the recordings imported before an import was cancelled.
    /// </summary>
    public interface IUserKeepCancelledImportPrompt
    {
        /// <returns>True to keep the recordings, false to remove them.</returns>
        Task<bool> PromptUserToKeepImportedRecordingsAsync(int importedRecordingCount);
    }
}

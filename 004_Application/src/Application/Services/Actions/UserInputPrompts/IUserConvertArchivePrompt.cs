using System.Threading.Tasks;

namespace Application.Services.Actions.UserInputPrompts
{
    /// <summary>
    ///     Offers to convert an archive to the current storage format for faster reading.
    /// </summary>
    public interface IUserConvertArchivePrompt
    {
        Task<ConvertArchivePromptResult> PromptUserToConvertArchiveAsync(string archiveFileName,
            bool offerToApplyToRemainingArchives);
    }
}

using System.Threading.Tasks;
using WellaRia.Entities.Recordings;

namespace Application.Services.UserInputPrompts
{
    /// <summary>
    ///     Lets the user edit the details of an existing recording.
    /// </summary>
    public interface IUserEditExistingRecordingPrompt
    {
        /// <returns>The edited configuration, or null if the user cancelled.</returns>
        Task<IRecordingConfiguration?> PromptUserAsync(Recording recording);
    }
}

using System.Threading.Tasks;

namespace Application.Services.Actions.UserInputPrompts
{
    /// <summary>
    ///     Offers to recover the unsaved project left behind by the last run.
    /// </summary>
    public interface IRecoverLastProjectPrompt
    {
        /// <returns>True if the user wants the project recovered.</returns>
        Task<bool> PromptUserToRecoverLastProjectAsync(string recoveredProjectName);
    }
}

using System.Threading.Tasks;

namespace GUI.Services.UserInputPrompts
{
    /// <summary>
    ///     Asks whether to save the open project's unsaved changes.
    /// </summary>
    public interface IUserUnsavedChangesPrompt
    {
        /// <returns>True to save, false to discard, null to cancel.</returns>
        Task<bool?> PromptUserAsync();
    }
}

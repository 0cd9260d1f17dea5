using System.Collections.Generic;
using System.Threading.Tasks;

namespace Application.Services.Actions.UserInputPrompts
{
    /// <summary>
    ///     Shows the pending updates of an older project before it is upgraded.
    /// </summary>
    public interface IUserAcknowledgeProjectUpgradePrompt
    {
        /// <returns>True if the user cancelled the upgrade.</returns>
        Task<bool> PromptUserToAcknowledgeUpgradeAsync(IEnumerable<string> schemaUpdateInfoMessages);
    }
}

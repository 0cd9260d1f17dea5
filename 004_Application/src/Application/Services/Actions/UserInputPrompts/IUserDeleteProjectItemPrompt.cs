using System.Collections.Generic;
using System.Threading.Tasks;
using WellaRia.Entities;
using WellaRia.Entities.Measurements;
using WellaRia.ValueObjects;

namespace Application.Services.Actions.UserInputPrompts
{
    /// <summary>
    ///     Asks the user to confirm the deletion of one or several project items.
    /// </summary>
    public interface IUserDeleteProjectItemPrompt
    {
        Task<IUserConfirmDeleteProjectItemConfiguration> PromptUserAsync(IProjectItem projectItemToDelete,
            ProjectItemHandle projectItemHandle);

        Task<IUserConfirmDeleteProjectItemConfiguration> PromptUserAsync(IReadOnlyList<string> itemDescriptions,
            int skippedCount);
    }
}

using System.Collections.Generic;
using System.Threading.Tasks;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.SelectionCriteria;

namespace Application.Services.Actions.UserInputPrompts
{
    /// <summary>
    ///     Lets the user edit the clauses of a filter.
    /// </summary>
    public interface IUserDefineFilterPrompt
    {
        /// <returns>The edited configuration, or null if the user cancelled.</returns>
        Task<IUserDefinedFilterConfiguration?> PromptUserAsync(IUserDefinedFilterConfiguration filterConfiguration,
            List<PredicateProperty> properties);
    }
}

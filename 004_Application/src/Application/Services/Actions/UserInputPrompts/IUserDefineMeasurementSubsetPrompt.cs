using System.Collections.Generic;
using System.Threading.Tasks;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.SelectionCriteria;

namespace Application.Services.Actions.UserInputPrompts
{
    /// <summary>
    ///     Lets the user define the name and clauses of a measurement subset.
    /// </summary>
    public interface IUserDefineMeasurementSubsetPrompt
    {
        /// <returns>The subset configuration, or null if the user cancelled.</returns>
        Task<IUserDefinedMeasurementSubsetConfiguration?> PromptUserAsync(List<IUserDefinedClause> existingClauses,
            string name = "");
    }
}

using GUI.ViewModels.Filters;
using WellaRia.Entities.SelectionCriteria;

namespace GUI.Services.PredicateClauses;

/// <summary>
/// Factory for creating predicate clause viewmodels
/// </summary>
public interface IPredicateClauseViewModelFactory
{
    /// <summary>
    /// Creates a viewmodel for the given clause
    /// </summary>
    /// <param name="clause">The clause the viewmodel represents</param>
    /// <param name="projectItemProperties">The properties available to the clause</param>
    /// <returns>The corresponding viewmodel</returns>
    IUserDefinedPredicateClauseViewModel CreateClauseViewModel(IUserDefinedClause clause, List<PredicateProperty> projectItemProperties);
}

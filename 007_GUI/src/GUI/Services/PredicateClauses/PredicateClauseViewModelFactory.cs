/*
 * Creates the view model for one user-defined filter clause, passing the clause and the list of
 * project item properties directly to the new view model.
 */
using System.Collections.Generic;
using GUI.ViewModels.Filters;
using WellaRia.Entities.SelectionCriteria;

namespace GUI.Services.PredicateClauses;

public class PredicateClauseViewModelFactory : IPredicateClauseViewModelFactory
{
    public IUserDefinedPredicateClauseViewModel CreateClauseViewModel(IUserDefinedClause clause,
        List<PredicateProperty> projectItemProperties)
    {
        return new UserDefinedPredicateClauseViewModel(clause, projectItemProperties);
    }
}

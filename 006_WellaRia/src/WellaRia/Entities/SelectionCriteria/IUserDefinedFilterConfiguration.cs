using System.Collections.Generic;
using WellaRia.Entities.Measurements;

namespace WellaRia.Entities.SelectionCriteria;

/// <summary>
/// The clauses of a recording or calibrated-measurement filter as the user defines them.
/// </summary>
public interface IUserDefinedFilterConfiguration : IUserDefinedConfiguration
{
    IReadOnlyList<IUserDefinedClause> SelectedPredicateClauses { get; }
    void AddClause();
    void RemoveClause(IUserDefinedClause clause);
}

namespace WellaRia.Entities.SelectionCriteria;

/// <summary>
/// A set of clauses which all have to hold (recording filter, calibrated measurement filter, measurement subset).
/// </summary>
public interface IUserDefinedConjunction
{
    IReadOnlyList<IUserDefinedClause> UserDefinedClauses { get; }
}

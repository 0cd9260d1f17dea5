using System.Collections.Generic;

namespace WellaRia.Entities.Measurements;

/// <summary>
/// The name and clauses of a measurement subset as the user defines them.
/// </summary>
public interface IUserDefinedMeasurementSubsetConfiguration : IUserDefinedConfiguration
{
    List<MeasurementSubsetClause> SelectedPredicateClauses { get; }
    string SubsetName { get; set; }
    /// <summary>
    /// Takes no argument, so the implementation supplies the new clause.
    /// </summary>
    void AddClause();
    void RemoveClause(MeasurementSubsetClause clause);
}

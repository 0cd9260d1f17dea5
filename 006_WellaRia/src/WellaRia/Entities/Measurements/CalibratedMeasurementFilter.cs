/*
 * A conjunction of calibrated-measurement filter clauses. UpdateClauses replaces the whole clause
 * set in place.
 */
using WellaRia.Entities.SelectionCriteria;

namespace WellaRia.Entities.Measurements;

public class CalibratedMeasurementFilter : IUserDefinedConjunction
{
    private List<CalibratedMeasurementFilterClause> _calibratedMeasurementFilterClauses;

    private CalibratedMeasurementFilter()
    {
    }

    public CalibratedMeasurementFilter(List<CalibratedMeasurementFilterClause> calibratedMeasurementFilterClauses)
    {
        _calibratedMeasurementFilterClauses = calibratedMeasurementFilterClauses;
    }

    public ulong Id { get; private set; }

    public long CalibratedMeasurementId { get; private set; }

    /// <summary>
    /// Returns the backing list itself, so callers see later UpdateClauses changes.
    /// </summary>
    public IReadOnlyList<IUserDefinedClause> UserDefinedClauses => _calibratedMeasurementFilterClauses;

    public void UpdateClauses(List<IUserDefinedClause> clauses)
    {
        if (clauses.Count == 0) throw new ArgumentException("Cannot update filter with an empty list of clauses");

        // The cast copy is made before Clear, so a wrong-typed clause throws while the old clauses
        // remain intact.
        var updatedClauses = clauses.Cast<CalibratedMeasurementFilterClause>().ToList();

        _calibratedMeasurementFilterClauses.Clear();
        _calibratedMeasurementFilterClauses.AddRange(updatedClauses);
    }
}

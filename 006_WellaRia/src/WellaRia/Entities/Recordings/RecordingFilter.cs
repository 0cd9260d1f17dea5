/*
 * A conjunction of recording filter clauses, with UpdateClauses replacing the set in place. The
 * parameterless constructor starts with an empty list.
 */
using WellaRia.Entities.Measurements;
using WellaRia.Entities.SelectionCriteria;

namespace WellaRia.Entities.Recordings;

public class RecordingFilter : IUserDefinedConjunction
{
    private List<RecordingFilterClause> _clauses;

    public RecordingFilter(List<RecordingFilterClause> clauses)
    {
        _clauses = clauses;
    }

    private RecordingFilter()
    {
        _clauses = new List<RecordingFilterClause>();
    }

    public uint Id { get; private set; }

    public long RecordingId { get; private set; }

    /// <summary>
    /// Builds a new list on each access, so a caller's copy does not follow later updates.
    /// </summary>
    public IReadOnlyList<IUserDefinedClause> UserDefinedClauses => _clauses.Cast<IUserDefinedClause>().ToList();

    public void UpdateClauses(List<IUserDefinedClause> clauses)
    {
        if (clauses.Count == 0) throw new ArgumentException("Cannot update filter with an empty list of clauses");

        // The cast copy is made before Clear, so a wrong-typed clause throws while the old clauses
        // remain.
        var updatedClauses = clauses.Cast<RecordingFilterClause>().ToList();

        _clauses.Clear();
        _clauses.AddRange(updatedClauses);
    }
}

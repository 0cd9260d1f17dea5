/*
 * Edits a list of filter clauses and reports every change through ConfigurationChanged. Edits to a
 * single clause reach the same event through each clause's ClauseChanged. Adding or removing a
 * clause raises it directly.
 */
using WellaRia.Entities.Measurements;
using WellaRia.Entities.SelectionCriteria;

namespace WellaRia.Entities.Recordings;

public class UserDefinedRecordingFilterConfiguration : IUserDefinedFilterConfiguration, IUserDefinedConfiguration
{
    private List<IUserDefinedClause> _selectedPredicateClauses = new();

    public UserDefinedRecordingFilterConfiguration(List<IUserDefinedClause> existingClauses)
    {
        // Keeps the caller's list itself, so AddClause and RemoveClause also change that list.
        _selectedPredicateClauses = existingClauses;


        _selectedPredicateClauses.ForEach(c =>
        {
            c.ClauseChanged += (s, e) => ConfigurationChanged?.Invoke(this, EventArgs.Empty);
        });
    }

    public IReadOnlyList<IUserDefinedClause> SelectedPredicateClauses => _selectedPredicateClauses;

    public event EventHandler? ConfigurationChanged;

    public void AddClause()
    {
        // A new clause starts as blockade magnitude less than 0 and is hooked up before it is
        // added.
        var newClause = new RecordingFilterClause(PredicateProperty.BlockadeMagnitude_nA,
            PredicateOperationType.LessThan, 0);
        newClause.ClauseChanged += (s, e) => ConfigurationChanged?.Invoke(this, EventArgs.Empty);
        _selectedPredicateClauses.Add(newClause);
        ConfigurationChanged?.Invoke(this, EventArgs.Empty);
    }

    public bool ConfigurationIsValid()
    {
        // The configuration is invalid if any clause uses particle diameter, volume or charge. An
        // empty list is valid.
        return _selectedPredicateClauses.All(c =>
            c.PredicateProperty != PredicateProperty.ParticleDiameter_nM &&
            c.PredicateProperty != PredicateProperty.ParticleVolume_nMCubed &&
            c.PredicateProperty != PredicateProperty.ParticleCharge_mV);
    }

    public void RemoveClause(IUserDefinedClause clause)
    {
        // Raises ConfigurationChanged even when the clause was not found in the list.
        _selectedPredicateClauses.Remove(clause);
        ConfigurationChanged?.Invoke(this, EventArgs.Empty);
    }
}

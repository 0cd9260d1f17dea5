/*
 * Keeps an editable list of calibrated-measurement filter clauses and turns each clause's
 * ClauseChanged into a ConfigurationChanged. Clauses passed in and clauses made by AddClause are
 * both subscribed; adding or removing a clause also raises ConfigurationChanged directly.
 */
using System;
using System.Collections.Generic;
using WellaRia.Entities.SelectionCriteria;

namespace WellaRia.Entities.Measurements;

public class UserDefinedCalibratedMeasurementFilterConfiguration : IUserDefinedFilterConfiguration
{
    private List<IUserDefinedClause> _selectedClauses = new();

    public UserDefinedCalibratedMeasurementFilterConfiguration(List<IUserDefinedClause> clauses)
    {
        // The caller's list is kept by reference, so clauses added or removed here appear in it.
        _selectedClauses = clauses;
        
        foreach (var clause in _selectedClauses)
        {
            clause.ClauseChanged += (sender, args) => { _onConfifurationChanged(); };
        }
    }

    private void _onConfifurationChanged()
    {
        ConfigurationChanged?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler? ConfigurationChanged;

    public IReadOnlyList<IUserDefinedClause> SelectedPredicateClauses => _selectedClauses;

    public void AddClause()
    {
        // A new clause starts as blockade baseline below zero, for the user to edit afterwards.
        var newClause = new CalibratedMeasurementFilterClause(PredicateProperty.BlockadeBaseline_nA,
            PredicateOperationType.LessThan, 0);

        newClause.ClauseChanged += (sender, args) => { _onConfifurationChanged(); };
        
        _selectedClauses.Add(newClause);
        
        _onConfifurationChanged();
    }

    public bool ConfigurationIsValid()
    {
        return true;
    }

    public void RemoveClause(IUserDefinedClause clause)
    {
        // The event is raised even when the clause was not in the list.
        _selectedClauses.Remove(clause);
        _onConfifurationChanged();
    }
}

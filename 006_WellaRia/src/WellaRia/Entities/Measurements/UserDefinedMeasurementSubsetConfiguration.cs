/*
 * Holds the editable name and clause list of a subset definition and raises ConfigurationChanged
 * when either changes, including edits inside a clause, forwarded through each clause's
 * ClauseChanged. ConfigurationIsValid reports whether name and clauses are both present.
 */
using System;
using System.Collections.Generic;
using WellaRia.DomainEvents;
using WellaRia.Entities.SelectionCriteria;
using WellaRia.ValueObjects;

namespace WellaRia.Entities.Measurements;

/// <summary>
/// Represents the state of an active sorting configuration.
/// Raises ConfigurationChanged when the user makes a change.
/// </summary>
public class UserDefinedMeasurementSubsetConfiguration : IUserDefinedMeasurementSubsetConfiguration
{
    private string _subsetName;
    
    public UserDefinedMeasurementSubsetConfiguration(List<MeasurementSubsetClause> selectedPredicateClauses, string subsetName)
    {
        SelectedPredicateClauses = selectedPredicateClauses;
        foreach(var clause in SelectedPredicateClauses)
        {
            clause.ClauseChanged += (s, e) => { ConfigurationChanged?.Invoke(this, EventArgs.Empty); };
        }
        // Set after the clause subscriptions; its setter raises ConfigurationChanged, but no one
        // can be subscribed during construction.
        SubsetName = subsetName;
    }
    
    /// <summary>
    /// A mutable list: clauses added to it directly are not subscribed and raise no event, unlike
    /// those added through AddClause.
    /// </summary>
    public List<MeasurementSubsetClause> SelectedPredicateClauses { get; }

    public bool ConfigurationIsValid()
    {
        // Example: name "Small" with no clauses is invalid; a null or empty name fails even with
        // clauses.
        return !string.IsNullOrEmpty(SubsetName)
            && SelectedPredicateClauses.Count > 0;
    }
    
    public void AddClause()
    {
        // New clauses start as particle charge below zero.
        var newClause = new MeasurementSubsetClause(PredicateProperty.ParticleCharge_mV,
            PredicateOperationType.LessThan, 0);
        
        newClause.ClauseChanged += (s, e) => { ConfigurationChanged?.Invoke(this, EventArgs.Empty); };
        
        SelectedPredicateClauses.Add(newClause);

        ConfigurationChanged?.Invoke(this, EventArgs.Empty);
    }

    public void RemoveClause(MeasurementSubsetClause clause)
    {
        SelectedPredicateClauses.Remove(clause);
        ConfigurationChanged?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler? ConfigurationChanged;

    public string SubsetName
    {
        get { return _subsetName; }
        set
        {
            _subsetName = value;
            ConfigurationChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

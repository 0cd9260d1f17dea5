/*
 * Defines a named subset of a calibrated measurement as a list of filter clauses. The public
 * constructor records only the parent's Id, not the parent object, and keeps the clause list it is
 * given. Update checks its input before changing anything, then replaces the clauses, renames the
 * subset and queues a MeasurementSubsetFilterUpdatedEvent, which stays in DomainEvents until
 * ClearDomainEvents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WellaRia.DomainEvents;
using WellaRia.Entities.Project;
using WellaRia.Entities.SelectionCriteria;
using WellaRia.Other.Widgets;
using WellaRia.Services.ProjectItem;
using WellaRia.Services.Projects;

namespace WellaRia.Entities.Measurements;

public class MeasurementSubset : IProjectItem, IDomainEventContainer, IUserDefinedConjunction
{
    private List<MeasurementSubsetClause>? _measurementSubsetClauses;
    private List<IDomainEvent> _domainEvents = [];
    

    private MeasurementSubset()
    {
    }
    
    public MeasurementSubset(CalibratedMeasurement parent, List<MeasurementSubsetClause> measurementSubsetClauses, string measurementSubsetName)
    {
        MeasurementSubsetName = measurementSubsetName;
        // Stored by reference, so Update later clears and refills the caller's own list.
        _measurementSubsetClauses = measurementSubsetClauses;
        CalibratedMeasurementId = parent.Id;
    }

    public ulong Id { get; set; }
    public ulong CalibratedMeasurementId { get; private set; }
    public string MeasurementSubsetName { get; private set; }
    /// <summary>
    /// Builds a fresh list on every read, so changes to the returned list do not reach the subset.
    /// </summary>
    public IReadOnlyList<IUserDefinedClause> UserDefinedClauses => _measurementSubsetClauses.Cast<IUserDefinedClause>().ToList();
    public IReadOnlyList<IDomainEvent> DomainEvents => _domainEvents.AsReadOnly();

    public void Accept(IProjectItemOperationVisitor visitor)
    {
        visitor.Visit(this);
    }

    public IProjectItemSummary Accept(IProjectItemSummaryVisitor visitor)
    {
        // The visitor's overload for MeasurementSubset must return an IProjectItemSummary, or the
        // cast throws InvalidCastException.
        return (IProjectItemSummary)visitor.Visit(this);
    }

    public void Update(List<MeasurementSubsetClause> clauses, string subsetName)
    {
        // An empty subset name still passes; only null is rejected.
        if (clauses.Count == 0 || subsetName == null)
        {
            throw new ArgumentException("Cannot update subset with an empty list of clauses or null subset name");
        }
        
        _measurementSubsetClauses!.Clear();
        _measurementSubsetClauses.AddRange(clauses);
        MeasurementSubsetName = subsetName;
        
        _domainEvents.Add(new MeasurementSubsetFilterUpdatedEvent(Id));
    }
    
    public void AddDomainEvent(IDomainEvent domainEvent)
    {
        _domainEvents.Add(domainEvent);
    }

    public void ClearDomainEvents()
    {
        _domainEvents.Clear();
    }

}

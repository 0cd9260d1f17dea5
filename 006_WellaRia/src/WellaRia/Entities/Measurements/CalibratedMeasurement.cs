/*
 * Pairs a calibration measurement with a sample measurement under a name and calibration type, and
 * can hold an optional clause-based filter and a list of pending domain events. Visitors reach the
 * object through the two Accept methods. CreateSubset builds a MeasurementSubset that refers back
 * to this instance. Events build up through AddDomainEvent until ClearDomainEvents empties the
 * list, and DomainEvents is a read-only view of that same list.
 */
using WellaRia.DomainEvents;
using WellaRia.Entities.SelectionCriteria;
using WellaRia.Other.Widgets;
using WellaRia.Services.ProjectItem;
using WellaRia.Services.Projects;

namespace WellaRia.Entities.Measurements;

public class CalibratedMeasurement : IProjectItem, IDomainEventContainer
{
    private List<IDomainEvent> _domainEvents = new();

    /// <summary>
    /// The constructor adds the calibration measurement first and the sample second, so index 0
    /// holds calibration and index 1 holds sample.
    /// </summary>
    private List<Measurement> Measurements { get; set; } = new();

    protected CalibratedMeasurement()
    {
    }

    public CalibratedMeasurement(Measurement calibrationMeasurement, Measurement sampleMeasurement,
        string calibratedMeasurementName, CalibrationType calibrationType)
    {
        Measurements.Add(calibrationMeasurement);
        Measurements.Add(sampleMeasurement);
        Name = calibratedMeasurementName;
        CalibrationType = calibrationType;
    }

    public string Name { get; set; }
    public ulong Id { get; protected set; }
    public CalibratedMeasurementFilter? Filter { get; private set; }
    public CalibrationType CalibrationType { get; private set; }

    public IReadOnlyList<IDomainEvent> DomainEvents => _domainEvents.AsReadOnly();

    public void DeleteFilter()
    {
        if (Filter == null) throw new InvalidOperationException("No filter to delete.");

        Filter = null!;
    }

    public void SetFilter(List<IUserDefinedClause> clauses)
    {
        if (clauses.Count == 0) throw new ArgumentException("Cannot create a filter with no clauses");

        // ToList runs the Cast before Filter is assigned, so a clause of another type throws
        // InvalidCastException and leaves the current filter as it was. An existing filter is
        // replaced without any check.
        var filterClauses = clauses.Cast<CalibratedMeasurementFilterClause>().ToList();

        Filter = new CalibratedMeasurementFilter(filterClauses);
    }

    public void Accept(IProjectItemOperationVisitor visitor)
    {
        visitor.Visit(this);
    }

    public IProjectItemSummary Accept(IProjectItemSummaryVisitor visitor)
    {
        // The visitor's result is cast, so a result that is not an IProjectItemSummary throws
        // InvalidCastException.
        return (IProjectItemSummary)visitor.Visit(this);
    }

    public MeasurementSubset CreateSubset(List<MeasurementSubsetClause> measurementSubsetClauses,
        string measurementSubsetName)
    {
        if (measurementSubsetClauses.Count == 0)
            throw new ArgumentException("Cannot create a subset with no clauses");

        return new MeasurementSubset(this, measurementSubsetClauses, measurementSubsetName);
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

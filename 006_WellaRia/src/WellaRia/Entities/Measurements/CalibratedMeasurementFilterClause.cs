/*
 * One filter condition for a calibrated measurement: a property, a comparison operation and a
 * numeric operand. Each setter stores its value and then raises ClauseChanged, even when the new
 * value equals the old one.
 */
using WellaRia.Entities.SelectionCriteria;

namespace WellaRia.Entities.Measurements;

public class CalibratedMeasurementFilterClause : IUserDefinedClause
{
    private PredicateProperty _predicateProperty;
    private PredicateOperationType _predicateOperation;
    private double _numericOperand;

    private CalibratedMeasurementFilterClause() { }

    public CalibratedMeasurementFilterClause(PredicateProperty predicateProperty, PredicateOperationType predicateOperation, double numericOperand)
    {
        // The constructor goes through the setters, but nothing can have subscribed yet, so no
        // ClauseChanged handler runs during construction.
        PredicateProperty = predicateProperty;
        PredicateOperation = predicateOperation;
        NumericOperand = numericOperand;
    }

    public event EventHandler? ClauseChanged;

    public ulong Id { get; private set; }

    public ulong CalibratedMeasurementFilterId { get; private set; }

    public PredicateProperty PredicateProperty
    {
        get => _predicateProperty;
        set
        {
            _predicateProperty = value;
            ClauseChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public PredicateOperationType PredicateOperation
    {
        get => _predicateOperation;
        set
        {
            _predicateOperation = value;
            ClauseChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public double NumericOperand
    {
        get => _numericOperand;
        set
        {
            _numericOperand = value;
            ClauseChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

/*
 * One filter condition for a recording: a property, a comparison operation and a numeric operand.
 * Each setter stores its value and then raises ClauseChanged on every assignment, even when the
 * value is unchanged.
 */
using WellaRia.Entities.SelectionCriteria;

namespace WellaRia.Entities.Recordings;

public class RecordingFilterClause : IUserDefinedClause
{
    private PredicateProperty _predicateProperty;
    private PredicateOperationType _predicateOperation;
    private double _numericOperand;

    public RecordingFilterClause(PredicateProperty predicateProperty, PredicateOperationType predicateOperation,
        double numericOperand)
    {
        // The constructor writes the fields directly, skipping the setters, so construction never
        // raises ClauseChanged.
        _predicateProperty = predicateProperty;
        _predicateOperation = predicateOperation;
        _numericOperand = numericOperand;
    }

    public uint Id { get; private set; }
    public uint RecordingFilterId { get; private set; }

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

    /// <summary>
    /// UserDefinedRecordingFilterConfiguration relays this event as its own ConfigurationChanged.
    /// </summary>
    public event EventHandler? ClauseChanged;
}

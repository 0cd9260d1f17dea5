/*
 * Holds one filter predicate, made of a property, a comparison and a numeric operand, and raises
 * ClauseChanged after any of the three is set, so listeners learn of each edit.
 */
using System;
using WellaRia.Entities.SelectionCriteria;

namespace WellaRia.Entities.Measurements;

public class MeasurementSubsetClause : IUserDefinedClause
{
    private MeasurementSubsetClause()
    {
    }
    
    public MeasurementSubsetClause(PredicateProperty predicateProperty, PredicateOperationType predicateOperation, double numericOperand)
    {
        // These assignments go through the setters, but no handler can be attached yet, so
        // construction raises no event.
        PredicateProperty = predicateProperty;
        PredicateOperation = predicateOperation;
        NumericOperand = numericOperand;
    }
    
    /// <summary>
    /// Neither Id nor MeasurementSubsetId is assigned by this class.
    /// </summary>
    public ulong Id { get; private set; }
    public ulong MeasurementSubsetId { get; private set; }

    private PredicateProperty _predicateProperty;

    public PredicateProperty PredicateProperty
    {
        get => _predicateProperty;
        set
        {
            _predicateProperty = value;
            // Fires on every assignment, even when the new value equals the old one.
            ClauseChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    private PredicateOperationType _predicateOperation;
    public PredicateOperationType PredicateOperation
    {
        get => _predicateOperation;
        set
        {
            _predicateOperation = value;
            ClauseChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    private double _numericOperand;

    public double NumericOperand
    {
        get => _numericOperand;
        set
        {
            _numericOperand = value;
            ClauseChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public event EventHandler? ClauseChanged;
}

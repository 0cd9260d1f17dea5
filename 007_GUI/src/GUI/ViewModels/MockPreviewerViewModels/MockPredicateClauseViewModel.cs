/*
 * A filter clause model with three editable values: property, operation and numeric operand. Each
 * is kept in a backing field. Every set stores the value and then raises PropertyChanged with that
 * property's name, even when the new value equals the old one. Clause and ProjectItemProperties
 * are get-only and are not assigned in this class.
 */
using GUI.ViewModels.Filters;
using WellaRia.Entities.SelectionCriteria;
using System.ComponentModel;
using System.Collections.Generic;

namespace GUI.ViewModels.MockPreviewerViewModels;

public class MockPredicateClauseViewModel : IUserDefinedPredicateClauseViewModel
{
    /// <summary>
    /// For a double, new() yields the default value, 0.
    /// </summary>
    private double _numericOperand = new();

    private PredicateOperationType _predicateOperation = new();

    private PredicateProperty _predicateProperty = new();
    
    public event PropertyChangedEventHandler? PropertyChanged;

    public PredicateProperty PredicateProperty
    {
        get => _predicateProperty;
        set
        {
            _predicateProperty = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(PredicateProperty)));
        }
    }

    public PredicateOperationType PredicateOperation
    {
        get => _predicateOperation;
        set
        {
            _predicateOperation = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(PredicateOperation)));
        }
    }

    public double NumericOperand
    {
        get => _numericOperand;
        set
        {
            _numericOperand = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(NumericOperand)));
        }
    }

    public IUserDefinedClause Clause { get; }
    public List<PredicateProperty> ProjectItemProperties { get; }
}

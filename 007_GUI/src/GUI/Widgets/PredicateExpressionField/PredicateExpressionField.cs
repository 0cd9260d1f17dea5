/*
 * Templated control for a predicate clause. It carries a clause view model and a list of
 * comparison operations, fixed in its constructor, that it exposes to its template.
 */
using System.Collections.Generic;
using Avalonia;
using WellaRia.Entities.SelectionCriteria;
using Avalonia.Controls.Primitives;
using GUI.ViewModels.Filters;

namespace GUI;

public class PredicateExpressionField : TemplatedControl
{
    public static readonly StyledProperty<List<PredicateOperationType>> OperationsProperty =
        AvaloniaProperty.Register<PredicateExpressionField, List<PredicateOperationType>>(nameof(Operations));

    public static readonly StyledProperty<IUserDefinedPredicateClauseViewModel?> ViewModelProperty =
        AvaloniaProperty.Register<PredicateExpressionField, IUserDefinedPredicateClauseViewModel?>(nameof(ViewModel));

    public List<PredicateOperationType> Operations
    {
        get => GetValue(OperationsProperty);
        // The setter is private, so the list is set once per instance in the constructor and
        // callers can only read it.
        private set => SetValue(OperationsProperty, value);
    }

    public IUserDefinedPredicateClauseViewModel? ViewModel
    {
        get => GetValue(ViewModelProperty);
        set => SetValue(ViewModelProperty, value);
    }

    public PredicateExpressionField()
    {            
        // Each instance gets a fresh list: greater than, less than, and their or-equal forms, in
        // that order.
        Operations =
        [
            PredicateOperationType.GreaterThan,
            PredicateOperationType.LessThan,
            PredicateOperationType.GreaterThanOrEqual,
            PredicateOperationType.LessThanOrEqual
        ];
    }
}

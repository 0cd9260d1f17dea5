namespace WellaRia.Entities.SelectionCriteria;

/// <summary>
/// One predicate clause of a user-defined filter or subset: "property operation operand".
/// </summary>
public interface IUserDefinedClause
{
    PredicateProperty PredicateProperty { get; set; }
    PredicateOperationType PredicateOperation { get; set; }
    double NumericOperand { get; set; }
    event EventHandler? ClauseChanged;
}

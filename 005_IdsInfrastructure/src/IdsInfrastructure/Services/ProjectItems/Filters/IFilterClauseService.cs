using System.Linq.Expressions;
using WellaRia.Entities.SelectionCriteria;

namespace IdsInfrastructure.Services.ProjectItems.Filters;

/// <summary>
/// Turns the parts of a filter clause (property, operation, operand) into expressions over a ParticleBlockadeJoin.
/// </summary>
public interface IFilterClauseService
{
    Expression ParseClauseProperty(ParameterExpression parameter, PredicateProperty clauseProperty, double sampleFrequency_Hz);
    Expression ParseClauseOperator(PredicateOperationType predicateOperator, Expression lhs, Expression rhs);
    Expression ParseClauseNumericOperand(double operand);
}

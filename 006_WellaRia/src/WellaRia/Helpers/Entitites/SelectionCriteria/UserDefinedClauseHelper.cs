/*
 * Builds one line of text for a user-defined clause from its property and operation descriptions
 * and numeric operand, moving a parenthesised unit to the end.
 */
using WellaRia.Entities.SelectionCriteria;

namespace WellaRia.Helpers.Entitites.SelectionCriteria;

public static class UserDefinedClauseHelper
{
    #region Extensions

    public static string GetDescription(this IUserDefinedClause clause)
    {
        string predicateProperty = clause.PredicateProperty.GetDescription();
        string predicateOperation = clause.PredicateOperation.GetDescription();
        string numericOperand = clause.NumericOperand.ToString();

        if (!predicateProperty.Contains('('))
        {
            return $"{predicateProperty} {predicateOperation} {numericOperand}";
        }

        // Extract unit of measurement from within the parentheses.
        string unitOfMeasurement = predicateProperty.Split('(', ')')[1];
        // For example, a property described as "Size (nm)" with operation ">" and operand 50 gives
        // "Size > 50 nm"; only the space-prefixed unit is stripped from the property text.
        predicateProperty = predicateProperty.Replace(" (" + unitOfMeasurement + ")", "");

        return $"{predicateProperty} {predicateOperation} {numericOperand} {unitOfMeasurement}";
    }

    #endregion
}

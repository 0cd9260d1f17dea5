/*
 * Comparisons a filter clause can apply, each described by its operator symbol.
 */
using System.ComponentModel;

namespace WellaRia.Entities.SelectionCriteria;

public enum PredicateOperationType
{
    [Description(">")] GreaterThan,
    [Description("<")] LessThan,
    [Description(">=")] GreaterThanOrEqual,
    [Description("<=")] LessThanOrEqual
}

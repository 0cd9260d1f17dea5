/*
 * Rewrites an expression tree by putting a given replacement node in place of each occurrence of
 * one specific node.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;

public class ReplaceExpressionVisitor : ExpressionVisitor
{
    private readonly Expression _oldValue;
    private readonly Expression _newValue;

    public ReplaceExpressionVisitor(Expression oldValue, Expression newValue)
    {
        _oldValue = oldValue;
        _newValue = newValue;
    }

    [return: NotNullIfNotNull(nameof(node))]
    public override Expression? Visit(Expression? node)
    {
        // The == operator on Expression compares references, so only that exact node instance is
        // swapped, and the replacement itself is not visited further.
        if (node == _oldValue)
            return _newValue;
        return base.Visit(node);
    }
}

/*
 * An expression visitor that rewrites a tree so that every reference to one parameter becomes
 * another. This lets a lambda body be reused under a different parameter.
 */
using System.Linq.Expressions;

namespace IdsInfrastructure.Services.Filters
{
    public class ParameterReplacer : ExpressionVisitor
    {
        private readonly ParameterExpression _oldParameter;
        private readonly ParameterExpression _newParameter;

        public ParameterReplacer(ParameterExpression oldParameter, ParameterExpression newParameter)
        {
            _oldParameter = oldParameter;
            _newParameter = newParameter;
        }

        protected override Expression VisitParameter(ParameterExpression node)
        {
            // The == test is reference identity, so a different parameter with the same name and
            // type is left unchanged.
            return node == _oldParameter ? _newParameter : base.VisitParameter(node);
        }
    }
}

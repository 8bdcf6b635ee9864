/*
 * Combines boolean lambdas for the specification classes. And and Or pass Expression.AndAlso or
 * Expression.OrElse to Compose, which rewires the second lambda's parameters onto the first
 * lambda's before merging the two bodies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Domain.Seedwork.Specification
{
    /// <summary>
    /// Joins two lambda expressions over one parameter, so that the result still translates to SQL.
    /// </summary>
    public static class ExpressionBuilder
    {
        public static Expression<T> Compose<T>(this Expression<T> first, Expression<T> second, Func<Expression, Expression, Expression> merge)
        {
            // Parameters are paired by position and keyed by the second lambda's, so with x => x.A
            // and y => y.B, y maps to x. The second lambda needs at least as many parameters as
            // the first.
            var map = first.Parameters.Select((f, i) => new { f, s = second.Parameters[i] }).ToDictionary(p => p.s, p => p.f);

            // Without this rewrite the merged body would refer to y, which is not among the
            // result's parameters, and the lambda could not be compiled or translated.
            var secondBody = ParameterRebinder.ReplaceParameters(map, second.Body);

            // The result is x => x.A && x.B, which reuses the first lambda's parameter list.
            return Expression.Lambda<T>(merge(first.Body, secondBody), first.Parameters);
        }

        public static Expression<Func<T, bool>> And<T>(this Expression<Func<T, bool>> first, Expression<Func<T, bool>> second)
        {
            return first.Compose(second, Expression.AndAlso);
        }

        public static Expression<Func<T, bool>> Or<T>(this Expression<Func<T, bool>> first, Expression<Func<T, bool>> second)
        {
            return first.Compose(second, Expression.OrElse);
        }

        private sealed class ParameterRebinder : ExpressionVisitor
        {
            private readonly Dictionary<ParameterExpression, ParameterExpression> _map;

            private ParameterRebinder(Dictionary<ParameterExpression, ParameterExpression> map)
            {
                // A null map means that no parameter is replaced.
                _map = map ?? new Dictionary<ParameterExpression, ParameterExpression>();
            }

            public static Expression ReplaceParameters(Dictionary<ParameterExpression, ParameterExpression> map, Expression exp)
            {
                return new ParameterRebinder(map).Visit(exp);
            }

            protected override Expression VisitParameter(ParameterExpression p)
            {
                ParameterExpression replacement;

                // Parameters that are not in the map, such as those of nested lambdas, are left
                // unchanged.
                if (_map.TryGetValue(p, out replacement))
                    p = replacement;

                return base.VisitParameter(p);
            }
        }
    }
}

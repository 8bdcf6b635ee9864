/*
 * Reuses the customer full-text filter on other entities by rewriting its expression tree. The
 * filter's customer parameter is replaced with the caller's path from T to its Customer, which
 * yields a single lambda over T.
 */
using System;
using System.Linq.Expressions;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates
{
    /// <summary>
    /// The customers' full-text filter, applied to an entity through the path to its customer.
    /// </summary>
    public static class CustomerTextSpecification
    {
        /// <summary>
        /// The selector must be a lambda whose body reaches the Customer, for example x =&gt;
        /// x.Loan.Customer. Its parameter becomes the parameter of the returned filter.
        /// </summary>
        public static Specification<T> Through<T>(Expression<Func<T, Customer>> customer, string text, int customerFilter) where T : class
        {
            // The third argument is passed as 0; SatisfiedBy yields the filter as a lambda over
            // Customer whose single parameter is then replaced.
            var filter = CustomerSpecifications.CustomerFullText(text, customerFilter, 0).SatisfiedBy();

            // Splicing the path into the body keeps one plain expression over T that a query
            // provider can translate, rather than one lambda calling another.
            return new DirectSpecification<T>(Expression.Lambda<Func<T, bool>>(new Substitution(filter.Parameters[0], customer.Body).Visit(filter.Body), customer.Parameters));
        }

        /// <summary>
        /// Rewrites an expression by putting a given replacement wherever one specific parameter
        /// appears, leaving every other node as it was.
        /// </summary>
        private sealed class Substitution : ExpressionVisitor
        {
            private readonly ParameterExpression _parameter;

            private readonly Expression _replacement;

            public Substitution(ParameterExpression parameter, Expression replacement)
            {
                _parameter = parameter;
                _replacement = replacement;
            }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                // The match is by reference, so only the filter's own parameter is swapped and
                // inner-lambda parameters stay. The path is copied into every place the customer
                // is used.
                return node == _parameter ? _replacement : base.VisitParameter(node);
            }
        }
    }
}

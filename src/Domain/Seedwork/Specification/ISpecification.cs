/*
 * Declares the single member that every specification provides: its predicate as an expression
 * tree that a query can translate.
 */
using System;
using System.Linq.Expressions;

namespace Domain.Seedwork.Specification
{
    public interface ISpecification<TEntity> where TEntity : class
    {
        Expression<Func<TEntity, bool>> SatisfiedBy();
    }
}

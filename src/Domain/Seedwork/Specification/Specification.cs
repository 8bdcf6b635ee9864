/*
 * Defines the concrete specifications that wrap, combine and negate predicates.
 * DirectSpecification holds a caller's lambda, TrueSpecification accepts everything, and And, Or
 * and Not build new lambdas from their operands through ExpressionBuilder or Expression.Not. The
 * operators on the base class create these combinators, so helper methods can write a & b and hand
 * the result to a repository.
 */
using System;
using System.Linq.Expressions;

namespace Domain.Seedwork.Specification
{
    /// <summary>
    /// Base class of specifications, composable with &amp;, | and !.
    /// </summary>
    public abstract class Specification<TEntity> : ISpecification<TEntity> where TEntity : class
    {
        public abstract Expression<Func<TEntity, bool>> SatisfiedBy();

        public static Specification<TEntity> operator &(Specification<TEntity> leftSideSpecification, Specification<TEntity> rightSideSpecification)
        {
            return new AndSpecification<TEntity>(leftSideSpecification, rightSideSpecification);
        }

        public static Specification<TEntity> operator |(Specification<TEntity> leftSideSpecification, Specification<TEntity> rightSideSpecification)
        {
            return new OrSpecification<TEntity>(leftSideSpecification, rightSideSpecification);
        }

        public static Specification<TEntity> operator !(Specification<TEntity> specification)
        {
            return new NotSpecification<TEntity>(specification);
        }

        /// <summary>
        /// Both true and false return false, so a &amp;&amp; b evaluates as a &amp; b and a || b as
        /// a | b: both sides are always combined and nothing short-circuits. Using a specification
        /// as an if condition is always false.
        /// </summary>
        public static bool operator false(Specification<TEntity> specification)
        {
            return false;
        }

        public static bool operator true(Specification<TEntity> specification)
        {
            return false;
        }
    }

    public sealed class DirectSpecification<TEntity> : Specification<TEntity> where TEntity : class
    {
        private readonly Expression<Func<TEntity, bool>> _matchingCriteria;

        public DirectSpecification(Expression<Func<TEntity, bool>> matchingCriteria)
        {
            // Null is rejected here so that SatisfiedBy never returns null to a combinator.
            if (matchingCriteria == null)
                throw new ArgumentNullException("matchingCriteria");

            _matchingCriteria = matchingCriteria;
        }

        public override Expression<Func<TEntity, bool>> SatisfiedBy()
        {
            return _matchingCriteria;
        }
    }

    public sealed class TrueSpecification<TEntity> : Specification<TEntity> where TEntity : class
    {
        public override Expression<Func<TEntity, bool>> SatisfiedBy()
        {
            // Matches every entity; the aggregates' DefaultSpec methods return this for blank
            // search text.
            return t => true;
        }
    }

    public sealed class AndSpecification<TEntity> : Specification<TEntity> where TEntity : class
    {
        private readonly ISpecification<TEntity> _leftSideSpecification;
        private readonly ISpecification<TEntity> _rightSideSpecification;

        public AndSpecification(ISpecification<TEntity> leftSide, ISpecification<TEntity> rightSide)
        {
            // Both operands are kept as specifications, and their predicates are fetched each time
            // SatisfiedBy runs.
            _leftSideSpecification = leftSide ?? throw new ArgumentNullException("leftSide");
            _rightSideSpecification = rightSide ?? throw new ArgumentNullException("rightSide");
        }

        public override Expression<Func<TEntity, bool>> SatisfiedBy()
        {
            // For x => x.VehicleId == v and y => y.IsLocked, this yields x => x.VehicleId == v &&
            // x.IsLocked.
            return _leftSideSpecification.SatisfiedBy().And(_rightSideSpecification.SatisfiedBy());
        }
    }

    public sealed class OrSpecification<TEntity> : Specification<TEntity> where TEntity : class
    {
        private readonly ISpecification<TEntity> _leftSideSpecification;
        private readonly ISpecification<TEntity> _rightSideSpecification;

        public OrSpecification(ISpecification<TEntity> leftSide, ISpecification<TEntity> rightSide)
        {
            _leftSideSpecification = leftSide ?? throw new ArgumentNullException("leftSide");
            _rightSideSpecification = rightSide ?? throw new ArgumentNullException("rightSide");
        }

        public override Expression<Func<TEntity, bool>> SatisfiedBy()
        {
            // Works the same as And, but joins the bodies with OrElse.
            return _leftSideSpecification.SatisfiedBy().Or(_rightSideSpecification.SatisfiedBy());
        }
    }

    public sealed class NotSpecification<TEntity> : Specification<TEntity> where TEntity : class
    {
        private readonly Expression<Func<TEntity, bool>> _originalCriteria;

        public NotSpecification(ISpecification<TEntity> originalSpecification)
        {
            if (originalSpecification == null)
                throw new ArgumentNullException("originalSpecification");

            // Unlike And and Or, this fetches the operand's predicate once, here, and reuses it on
            // every later SatisfiedBy call.
            _originalCriteria = originalSpecification.SatisfiedBy();
        }

        public override Expression<Func<TEntity, bool>> SatisfiedBy()
        {
            // Wraps the original body in a logical not and reuses its parameters, so x =>
            // x.IsLocked becomes x => !x.IsLocked with no rebinding needed.
            return Expression.Lambda<Func<TEntity, bool>>(Expression.Not(_originalCriteria.Body), _originalCriteria.Parameters);
        }
    }
}

/*
 * Pages a queryable in three steps: it filters by a specification's expression, orders by property
 * names given as strings, and cuts out one page.
 */
namespace Application.MainBoundedContext.ThirdPartyModule.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using Domain.Seedwork.Specification;
    using Infrastructure.Crosscutting.Framework.Utils;

    public static class QueryableExtensions
    {
        /// <summary>
        /// One page of the items that the specification matches, sorted by the named properties (ascending or
        /// descending), with the count of all the matches.
        /// </summary>
        public static PageCollectionInfo<T> AllMatchingPaged<T>(this IQueryable<T> items, ISpecification<T> specification, int pageIndex, int pageSize, List<string> sortFields, bool ascending) where T : class
        {
            var matches = items.Where(specification.SatisfiedBy());
            var parameter = Expression.Parameter(typeof(T));
            IOrderedQueryable<T> sorted = null;

            foreach (var sortField in sortFields ?? new List<string>())
            {
                // Boxing to object lets keys of any property type share one lambda type; a name
                // that is not a property of T makes Expression.Property throw.
                var key = Expression.Lambda<Func<T, object>>(Expression.Convert(Expression.Property(parameter, sortField), typeof(object)), parameter);

                // The first field starts the ordering and each later one refines it, all in the
                // one direction set by ascending.
                sorted = sorted == null ? (ascending ? matches.OrderBy(key) : matches.OrderByDescending(key)) : (ascending ? sorted.ThenBy(key) : sorted.ThenByDescending(key));
            }

            // Page index is zero-based: index 2 with size 10 skips 20 items and takes items 21 to
            // 30, while Count runs on the unpaged matches.
            return new PageCollectionInfo<T> { PageCollection = (sorted ?? matches).Skip(pageIndex * pageSize).Take(pageSize).ToList(), ItemsCount = matches.Count() };
        }
    }
}

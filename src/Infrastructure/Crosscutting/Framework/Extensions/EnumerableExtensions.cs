using System.Collections.Generic;
using System.Linq;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Infrastructure.Crosscutting.Framework.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// The items as an array; an empty array for null.
        /// </summary>
        public static T[] ExtendedToArray<T>(this IEnumerable<T> items)
        {
            return items == null ? new T[0] : items.ToArray();
        }

        /// <summary>
        /// The items as a list; an empty list for null.
        /// </summary>
        public static List<T> ExtendedToList<T>(this IEnumerable<T> items)
        {
            return items == null ? new List<T>() : items.ToList();
        }

        /// <summary>
        /// The last count items, in order.
        /// </summary>
        public static IEnumerable<T> TakeLast<T>(this IEnumerable<T> items, int count)
        {
            var list = items.ToList();

            return list.Skip(System.Math.Max(0, list.Count - count));
        }

        /// <summary>
        /// One page of the items that the specification matches, in their given order, with the count of all
        /// the matches.
        /// </summary>
        public static PageCollectionInfo<T> AllMatchingPaged<T>(this IQueryable<T> items, ISpecification<T> specification, int pageIndex, int pageSize) where T : class
        {
            var matches = items.Where(specification.SatisfiedBy());

            return new PageCollectionInfo<T> { PageCollection = matches.Skip(pageIndex * pageSize).Take(pageSize).ToList(), ItemsCount = matches.Count() };
        }
    }
}

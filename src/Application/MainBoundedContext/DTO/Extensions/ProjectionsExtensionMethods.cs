/*
 * Callers go through ProjectedAs or ProjectedAsCollection, and both reach MapperFor, which keys a
 * shared static cache on the runtime source type and the requested type. On a miss it builds one
 * AutoMapper configuration. In that configuration, AddMap walks the destination's writable
 * properties, unwraps collections with ElementType and recurses into the class-typed pairs
 * IsComplex accepts. Later calls for the same pair reuse the stored mapper.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AutoMapper;

namespace Application.MainBoundedContext.DTO.Extensions
{
    /// <summary>
    /// Projects aggregates to DTOs and DTOs to binding models with AutoMapper, by convention
    /// (names alike, and Address.City flattened to AddressCity). A map is made the first time a pair
    /// of types meets, with the maps of the members that need one.
    /// </summary>
    public static class ProjectionsExtensionMethods
    {
        /// <summary>
        /// GetOrAdd can run its factory more than once when threads race on a new pair; one mapper
        /// is kept and the others are dropped.
        /// </summary>
        private static readonly ConcurrentDictionary<Tuple<Type, Type>, IMapper> _mappers = new ConcurrentDictionary<Tuple<Type, Type>, IMapper>();

        public static TProjection ProjectedAs<TProjection>(this object item) where TProjection : class, new()
        {
            if (item == null)
                return null;

            // Uses item.GetType(), so a subclass passed as object gets a map keyed on the
            // subclass, not the static type.
            return (TProjection)MapperFor(item.GetType(), typeof(TProjection)).Map(item, item.GetType(), typeof(TProjection));
        }

        public static List<TProjection> ProjectedAsCollection<TProjection>(this IEnumerable<object> items) where TProjection : class, new()
        {
            if (items == null)
                return null;

            // Null elements map to null entries; an empty input gives an empty list.
            return items.Select(item => item.ProjectedAs<TProjection>()).ToList();
        }

        private static IMapper MapperFor(Type sourceType, Type destinationType)
        {
            return _mappers.GetOrAdd(Tuple.Create(sourceType, destinationType), pair =>
            {
                var configuration = new MapperConfiguration(cfg =>
                {
                    var mapped = new HashSet<Tuple<Type, Type>>();
                    AddMap(cfg, pair.Item1, pair.Item2, mapped);
                });

                return configuration.CreateMapper();
            });
        }

        private static void AddMap(IMapperConfigurationExpression cfg, Type sourceType, Type destinationType, HashSet<Tuple<Type, Type>> mapped)
        {
            // Returning when the pair is already present stops recursion on cycles, such as A
            // holding a B that holds an A, and avoids a second CreateMap for one pair.
            if (!mapped.Add(Tuple.Create(sourceType, destinationType)))
                return;

            cfg.CreateMap(sourceType, destinationType);

            foreach (var destinationProperty in destinationType.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite))
            {
                // Matches on the exact name only; a flattened name such as AddressCity finds no
                // source property and is skipped, left to AutoMapper's flattening inside the map.
                var sourceProperty = sourceType.GetProperty(destinationProperty.Name, BindingFlags.Public | BindingFlags.Instance);
                if (sourceProperty == null)
                    continue;

                var sourceMember = ElementType(sourceProperty.PropertyType);
                var destinationMember = ElementType(destinationProperty.PropertyType);

                // Source List<A> and destination IEnumerable<B> unwrap to A and B; if both are
                // classes, a map from A to B is added.
                if (IsComplex(sourceMember) && IsComplex(destinationMember))
                    AddMap(cfg, sourceMember, destinationMember, mapped);
            }
        }

        private static Type ElementType(Type type)
        {
            // String is excluded because it is itself IEnumerable<char>.
            if (type != typeof(string) && typeof(IEnumerable).IsAssignableFrom(type))
            {
                if (type.IsArray)
                    return type.GetElementType();

                // The type itself is included because GetInterfaces on IEnumerable<T> does not
                // list that interface; a non-generic collection matches nothing and falls through
                // unchanged.
                var enumerable = type.GetInterfaces().Concat(new[] { type })
                    .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));

                if (enumerable != null)
                    return enumerable.GetGenericArguments()[0];
            }

            return type;
        }

        private static bool IsComplex(Type type)
        {
            // IsClass is false for structs, enums and interfaces, so members of those types get no
            // nested map.
            return type.IsClass && type != typeof(string) && type != typeof(object) && !type.IsArray;
        }
    }
}

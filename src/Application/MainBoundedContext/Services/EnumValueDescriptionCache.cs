/*
 * Maps each enum type to its member values and display texts, taken from DescriptionAttribute or
 * the member name. The pair is computed by reflection once per type and then served from a
 * concurrent dictionary.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Application.MainBoundedContext.Services
{
    internal static class EnumValueDescriptionCache
    {
        private static readonly IDictionary<Type, Tuple<int[], string[]>> _cache = new ConcurrentDictionary<Type, Tuple<int[], string[]>>();

        public static Tuple<int[], string[]> GetValues(Type type)
        {
            if (!type.IsEnum)
            {
                throw new ArgumentException("Type '" + type.Name + "' is not an enum");
            }

            Tuple<int[], string[]> valuesAndDescriptions;

            if (!_cache.TryGetValue(type, out valuesAndDescriptions))
            {
                // Filtering on IsLiteral keeps the members' constant fields and drops the enum's
                // instance value field.
                var fields = type.GetFields().Where(f => f.IsLiteral).ToArray();

                // The unboxing cast requires an int-backed enum; other underlying types throw
                // InvalidCastException.
                var values = fields.Select(f => (int)f.GetValue(null)).ToArray();

                // One entry per member, in the order of the values: its DescriptionAttribute's text, or its name when it has none.
                var descriptions = fields.Select(f => f.GetCustomAttributes(typeof(DescriptionAttribute), false).OfType<DescriptionAttribute>().Select(a => a.Description).DefaultIfEmpty(f.Name).First()).ToArray();

                // Two threads may build the same entry at once; the last write wins, and both
                // results are equal.
                _cache[type] = valuesAndDescriptions = new Tuple<int[], string[]>(values, descriptions);
            }

            return valuesAndDescriptions;
        }
    }
}

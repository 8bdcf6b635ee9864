/*
 * Readability helpers that test whether a value is in an argument list and whether a value is
 * null.
 */
using System.Linq;

namespace Infrastructure.Crosscutting.Framework.Extensions
{
    public static class ObjectExtensions
    {
        public static bool In<T>(this T value, params T[] values)
        {
            // A null array gives false rather than throwing.
            return values != null && values.Contains(value);
        }

        public static bool IsNull(this object value)
        {
            return value == null;
        }

        public static bool IsNotNull(this object value)
        {
            return value != null;
        }
    }
}

using System.Linq;

namespace Infrastructure.Crosscutting.Framework.Extensions
{
    public static class ObjectExtensions
    {
        public static bool In<T>(this T value, params T[] values)
        {
            return values != null && values.Contains(value);
        }
    }
}

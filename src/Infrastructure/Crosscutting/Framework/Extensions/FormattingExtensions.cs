/*
 * Formats text the same way whatever the current thread's culture is, for example with "." as the
 * decimal point.
 */
using System.Globalization;

namespace Infrastructure.Crosscutting.Framework.Extensions
{
    public static class FormattingExtensions
    {
        /// <summary>
        /// string.Format with the invariant culture.
        /// </summary>
        public static string InvariantFormat(this string format, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }
    }
}

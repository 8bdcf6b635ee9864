/*
 * Converts a DateTime to a Unix timestamp in whole seconds.
 */
using System;

namespace Infrastructure.Crosscutting.Framework.Extensions
{
    public static class DateTimeExtensions
    {
        private static readonly DateTime _epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Whole seconds since 1970-01-01 UTC.
        /// </summary>
        public static long ConvertToUnixTimestamp(this DateTime dateTime)
        {
            // The cast truncates toward zero, so 1.9 seconds after the epoch gives 1.
            return (long)(dateTime.ToUniversalTime() - _epoch).TotalSeconds;
        }
    }
}

using System;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public static class DateTimeAdjustment
    {
        /// <summary>
        /// The last moment of the value's day, so that a cut-off date takes in the whole day.
        /// </summary>
        public static DateTime AdjustTimeSpan(this DateTime value)
        {
            return value.Date.AddDays(1).AddTicks(-1);
        }
    }
}

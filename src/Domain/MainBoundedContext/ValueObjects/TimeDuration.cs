using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ValueObjects
{
    /// <summary>
    /// A daily window of time, from StartTime to EndTime.
    /// </summary>
    public class TimeDuration : ValueObject<TimeDuration>
    {
        public TimeSpan StartTime { get; private set; }

        public TimeSpan EndTime { get; private set; }

        protected TimeDuration()
        {
        }

        public TimeDuration(TimeSpan startTime, TimeSpan endTime)
        {
            StartTime = startTime;
            EndTime = endTime;
        }
    }
}

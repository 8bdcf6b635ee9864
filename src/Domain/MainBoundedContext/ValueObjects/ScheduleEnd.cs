using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ValueObjects
{
    /// <summary>
    /// When a repeating event stops: by Type, on EndDate or after a number of Occurrences.
    /// </summary>
    public class ScheduleEnd : ValueObject<ScheduleEnd>
    {
        public int Type { get; private set; }

        public DateTime? EndDate { get; private set; }

        public int Occurrences { get; private set; }

        protected ScheduleEnd()
        {
        }

        public ScheduleEnd(int type, DateTime? endDate, int occurrences)
        {
            Type = type;
            EndDate = endDate;
            Occurrences = occurrences;
        }
    }
}

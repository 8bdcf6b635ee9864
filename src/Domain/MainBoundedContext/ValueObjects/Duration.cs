/*
 * An immutable start and end date set together by the constructor. Nothing checks that EndDate
 * follows StartDate. The protected constructor leaves both at DateTime.MinValue.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ValueObjects
{
    public class Duration : ValueObject<Duration>
    {
        public Duration(DateTime startDate, DateTime endDate)
        {
            StartDate = startDate;
            EndDate = endDate;
        }

        protected Duration()
        {
        }

        public DateTime StartDate { get; private set; }

        public DateTime EndDate { get; private set; }
    }
}

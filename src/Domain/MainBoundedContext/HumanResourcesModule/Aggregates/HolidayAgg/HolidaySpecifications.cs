/*
 * Filters holidays by whether their Duration overlaps a date window. Both ends of the window are
 * cut to whole days first.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.HolidayAgg
{
    public static class HolidaySpecifications
    {
        public static Specification<Holiday> HolidayWithinDateRange(DateTime startDate, DateTime endDate)
        {
            var from = startDate.Date;
            var to = endDate.Date;

            // Same overlap rule as the event search: start on or before the last day, end on or
            // after the first.
            return new DirectSpecification<Holiday>(x => x.Duration.StartDate <= to && x.Duration.EndDate >= from);
        }
    }
}

/*
 * Holiday entity holding a free-text Description and a Duration with its start and end dates.
 */
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.HolidayAgg
{
    public class Holiday : Entity
    {
        public string Description { get; set; }

        public virtual Duration Duration { get; set; }
    }
}

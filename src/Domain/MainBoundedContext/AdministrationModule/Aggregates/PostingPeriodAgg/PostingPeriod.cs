using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.PostingPeriodAgg
{
    /// <summary>
    /// A financial period (usually a year) that postings are made in; one is active at a time.
    /// </summary>
    public class PostingPeriod : Entity
    {
        public string Description { get; set; }

        public virtual Duration Duration { get; set; }

        public bool IsActive { get; set; }

        public bool IsClosed { get; set; }

        public bool IsLocked { get; set; }
    }
}

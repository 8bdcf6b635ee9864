/*
 * Selects posting periods that are active and not closed. IsLocked plays no part in the match.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.PostingPeriodAgg
{
    public static class PostingPeriodSpecifications
    {
        public static Specification<PostingPeriod> CurrentPostingPeriod()
        {
            return new DirectSpecification<PostingPeriod>(c => c.IsActive && !c.IsClosed);
        }
    }
}

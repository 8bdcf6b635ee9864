/*
 * A single predicate that selects every message type indicator registered for a given alternate
 * channel type.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AlternateChannelsModule.Aggregates.AlternateChannelMessageTypeIndicatorAgg
{
    public static class AlternateChannelMessageTypeIndicatorSpecifications
    {
        public static Specification<AlternateChannelMessageTypeIndicator> AlternateChannelMessageTypeIndicatorWithAlternateChannelType(int alternateChannelType)
        {
            return new DirectSpecification<AlternateChannelMessageTypeIndicator>(i => i.AlternateChannelType == alternateChannelType);
        }
    }
}

/*
 * Filters alternate channel settings by membership class, returning either all of a class's
 * settings or only those of one channel type within it.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.MembershipClassAlternateChannelAgg
{
    public static class MembershipClassAlternateChannelSpecifications
    {
        public static Specification<MembershipClassAlternateChannel> MembershipClassAlternateChannelWithMembershipClassId(Guid membershipClassId)
        {
            return new DirectSpecification<MembershipClassAlternateChannel>(c => c.MembershipClassId == membershipClassId);
        }

        public static Specification<MembershipClassAlternateChannel> MembershipClassAlternateChannelWithMembershipClassIdAndAlternateChannelType(Guid membershipClassId, int alternateChannelType)
        {
            // Both conditions must hold, so a channel type with no setting for that class returns
            // nothing.
            return new DirectSpecification<MembershipClassAlternateChannel>(c => c.MembershipClassId == membershipClassId && c.AlternateChannelType == alternateChannelType);
        }
    }
}

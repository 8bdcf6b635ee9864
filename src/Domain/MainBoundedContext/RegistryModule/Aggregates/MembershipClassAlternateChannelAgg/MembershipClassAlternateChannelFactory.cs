/*
 * Builds a MembershipClassAlternateChannel from the class id, channel type, validity period and
 * daily limit, then assigns its identity; AutoLock, RequireActivation and EffectCharges are not
 * set here and start false.
 */
using System;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.MembershipClassAlternateChannelAgg
{
    public static class MembershipClassAlternateChannelFactory
    {
        public static MembershipClassAlternateChannel CreateMembershipClassAlternateChannel(Guid membershipClassId, int alternateChannelType, int validityPeriod, decimal dailyLimit)
        {
            var membershipClassAlternateChannel = new MembershipClassAlternateChannel { MembershipClassId = membershipClassId, AlternateChannelType = alternateChannelType, ValidityPeriod = validityPeriod, DailyLimit = dailyLimit };

            membershipClassAlternateChannel.GenerateNewIdentity();

            return membershipClassAlternateChannel;
        }
    }
}

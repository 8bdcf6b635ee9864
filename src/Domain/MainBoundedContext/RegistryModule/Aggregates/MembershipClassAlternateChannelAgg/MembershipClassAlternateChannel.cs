/*
 * Holds one alternate channel setting for a membership class: the channel type, validity period,
 * daily limit, and flags for auto-locking, activation and charges, with a navigation back to the
 * class.
 */
using System;
using Domain.MainBoundedContext.RegistryModule.Aggregates.MembershipClassAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.MembershipClassAlternateChannelAgg
{
    public class MembershipClassAlternateChannel : Entity
    {
        public Guid MembershipClassId { get; set; }

        public virtual MembershipClass MembershipClass { get; set; }

        public int AlternateChannelType { get; set; }

        public int ValidityPeriod { get; set; }

        public decimal DailyLimit { get; set; }

        public bool AutoLock { get; set; }

        public bool RequireActivation { get; set; }

        public bool EffectCharges { get; set; }
    }
}

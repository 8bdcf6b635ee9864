/*
 * Builds predicates over overrides through three overloads told apart by parameter types: all
 * overrides of one channel, those for a channel type and transaction type, and those for one
 * channel and transaction type.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.AlternateChannelConfigurationEntryOverrideAgg
{
    public static class AlternateChannelConfigurationEntryOverrideSpecifications
    {
        public static Specification<AlternateChannelConfigurationEntryOverride> AlternateChannelConfigurationEntryOverride(Guid alternateChannelId)
        {
            return new DirectSpecification<AlternateChannelConfigurationEntryOverride>(o => o.AlternateChannelId == alternateChannelId);
        }

        public static Specification<AlternateChannelConfigurationEntryOverride> AlternateChannelConfigurationEntryOverride(short type, short transactionType)
        {
            // The type test navigates to the linked AlternateChannel's Type, so this overload can
            // match overrides on many channels.
            return new DirectSpecification<AlternateChannelConfigurationEntryOverride>(o => o.AlternateChannel.Type == type && o.TransactionType == transactionType);
        }

        public static Specification<AlternateChannelConfigurationEntryOverride> AlternateChannelConfigurationEntryOverride(Guid alternateChannelId, short transactionType)
        {
            // This overload narrows to one channel and one transaction type.
            return new DirectSpecification<AlternateChannelConfigurationEntryOverride>(o => o.AlternateChannelId == alternateChannelId && o.TransactionType == transactionType);
        }
    }
}

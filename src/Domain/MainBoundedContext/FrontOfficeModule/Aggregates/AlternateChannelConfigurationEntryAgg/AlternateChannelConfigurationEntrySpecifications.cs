/*
 * Builds predicates over configuration entries: every entry of one configuration, or entries for a
 * channel type and transaction type pair.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.AlternateChannelConfigurationEntryAgg
{
    public static class AlternateChannelConfigurationEntrySpecifications
    {
        public static Specification<AlternateChannelConfigurationEntry> AlternateChannelConfigurationEntry(Guid alternateChannelConfigurationId)
        {
            return new DirectSpecification<AlternateChannelConfigurationEntry>(e => e.AlternateChannelConfigurationId == alternateChannelConfigurationId);
        }

        public static Specification<AlternateChannelConfigurationEntry> AlternateChannelConfigurationEntry(short type, short transactionType)
        {
            // The type test goes through the parent configuration's Type, so entries are matched
            // by their parent's type rather than by a stored id.
            return new DirectSpecification<AlternateChannelConfigurationEntry>(e => e.AlternateChannelConfiguration.Type == type && e.TransactionType == transactionType);
        }
    }
}

/*
 * Creates a configuration entry from the parent id, transaction type, limit and lock flag, then
 * calls GenerateNewIdentity on it.
 */
using System;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.AlternateChannelConfigurationEntryAgg
{
    public static class AlternateChannelConfigurationEntryFactory
    {
        public static AlternateChannelConfigurationEntry CreateAlternateChannelConfigurationEntry(Guid alternateChannelConfigurationId, short transactionType, decimal limit, bool isLocked)
        {
            var alternateChannelConfigurationEntry = new AlternateChannelConfigurationEntry
            {
                AlternateChannelConfigurationId = alternateChannelConfigurationId,
                TransactionType = transactionType,
                Limit = limit,
                IsLocked = isLocked
            };

            // The properties are set in the initializer before the identity is generated; nothing
            // checks whether the parent already has an entry for this transaction type.
            alternateChannelConfigurationEntry.GenerateNewIdentity();

            return alternateChannelConfigurationEntry;
        }
    }
}

/*
 * Creates an override from the channel id, transaction type, limit and lock flag, then calls
 * GenerateNewIdentity on it.
 */
using System;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.AlternateChannelConfigurationEntryOverrideAgg
{
    public static class AlternateChannelConfigurationEntryOverrideFactory
    {
        public static AlternateChannelConfigurationEntryOverride CreateAlternateChannelConfigurationEntryOverride(Guid alternateChannelId, short transactionType, decimal limit, bool isLocked)
        {
            var alternateChannelConfigurationEntryOverride = new AlternateChannelConfigurationEntryOverride
            {
                AlternateChannelId = alternateChannelId,
                TransactionType = transactionType,
                Limit = limit,
                IsLocked = isLocked
            };

            // The properties are set in the initializer before the identity is generated; nothing
            // here checks for an existing override with the same channel and transaction type.
            alternateChannelConfigurationEntryOverride.GenerateNewIdentity();

            return alternateChannelConfigurationEntryOverride;
        }
    }
}

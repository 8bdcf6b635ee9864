/*
 * Holds a per-channel override of a transaction type's limit and lock flag, tied to one alternate
 * channel by id and navigation.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.AlternateChannelAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.AlternateChannelConfigurationEntryOverrideAgg
{
    public class AlternateChannelConfigurationEntryOverride : Entity
    {
        /// <summary>
        /// Overrides key on the individual channel, where configuration entries key on a
        /// configuration.
        /// </summary>
        public Guid AlternateChannelId { get; set; }

        public virtual AlternateChannel AlternateChannel { get; set; }

        public short TransactionType { get; set; }

        public decimal Limit { get; set; }

        public bool IsLocked { get; set; }
    }
}

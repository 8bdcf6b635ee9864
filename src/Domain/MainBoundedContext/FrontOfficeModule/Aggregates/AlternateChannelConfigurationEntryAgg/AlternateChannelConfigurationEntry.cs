/*
 * Holds one per-transaction-type limit and lock flag under a channel configuration, with both its
 * id and navigation property.
 */
using System;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.AlternateChannelConfigurationAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.AlternateChannelConfigurationEntryAgg
{
    public class AlternateChannelConfigurationEntry : Entity
    {
        public Guid AlternateChannelConfigurationId { get; set; }

        public virtual AlternateChannelConfiguration AlternateChannelConfiguration { get; set; }

        public short TransactionType { get; set; }

        /// <summary>
        /// Limit is per entry and is held apart from the parent configuration's DailyLimit.
        /// </summary>
        public decimal Limit { get; set; }

        public bool IsLocked { get; set; }
    }
}

/*
 * Holds a TransactionType, a Limit and a lock flag for the configuration named by
 * AlternateChannelConfigurationId; nothing here ties Limit to that configuration's DailyLimit.
 */
using System;

namespace Application.MainBoundedContext.DTO.FrontOfficeModule
{
    public class AlternateChannelConfigurationEntryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid AlternateChannelConfigurationId { get; set; }

        public short TransactionType { get; set; }

        public decimal Limit { get; set; }

        public bool IsLocked { get; set; }
    }
}

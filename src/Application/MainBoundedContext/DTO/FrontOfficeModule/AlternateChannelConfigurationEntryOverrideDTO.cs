/*
 * Same shape as AlternateChannelConfigurationEntryDTO, except that it points at an
 * AlternateChannelId instead of a configuration id.
 */
using System;

namespace Application.MainBoundedContext.DTO.FrontOfficeModule
{
    public class AlternateChannelConfigurationEntryOverrideDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid AlternateChannelId { get; set; }

        public short TransactionType { get; set; }

        public decimal Limit { get; set; }

        public bool IsLocked { get; set; }
    }
}

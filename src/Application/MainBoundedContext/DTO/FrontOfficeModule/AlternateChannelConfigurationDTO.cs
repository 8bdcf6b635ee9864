/*
 * Carries an alternate channel configuration with its daily limit and last-modification fields;
 * ModifiedBy and ModifiedDate can both be empty.
 */
using System;

namespace Application.MainBoundedContext.DTO.FrontOfficeModule
{
    public class AlternateChannelConfigurationDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public string Description { get; set; }

        public short Type { get; set; }

        public bool IsLocked { get; set; }

        public decimal DailyLimit { get; set; }

        public string ModifiedBy { get; set; }

        public DateTime? ModifiedDate { get; set; }
    }
}

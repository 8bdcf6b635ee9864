/*
 * Holds a channel configuration: description, numeric type, lock flag, daily limit and last
 * modification details.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.AlternateChannelConfigurationAgg
{
    public class AlternateChannelConfiguration : Entity
    {
        public string Description { get; set; }

        public short Type { get; set; }

        /// <summary>
        /// Unlike the supplier and cheque book, this lock flag has a public setter.
        /// </summary>
        public bool IsLocked { get; set; }

        public decimal DailyLimit { get; set; }

        public string ModifiedBy { get; set; }

        public DateTime? ModifiedDate { get; set; }
    }
}

/*
 * Describes one alternate channel tied to a customer account, flattening the account's customer
 * id, customer type, origin identifier and formatted member number onto the channel's type, daily
 * limit and EdmsEnabled/EdmsUrl settings.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class AlternateChannelDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid CustomerAccountCustomerId { get; set; }

        public int CustomerAccountCustomerMembershipClassCustomerType { get; set; }

        public string CustomerAccountCustomerOriginIdentifier { get; set; }

        public Guid CustomerAccountId { get; set; }

        public decimal DailyLimit { get; set; }

        public string Description { get; set; }

        public bool EdmsEnabled { get; set; }

        public string EdmsUrl { get; set; }

        public string FormattedCustomerAccountCustomerMemberNumber { get; set; }

        /// <summary>
        /// Flag paired with DailyLimit; this class only records the choice and applies neither
        /// limit itself.
        /// </summary>
        public bool OverrideGlobalConfigurationDailyLimit { get; set; }

        public int Type { get; set; }

        public string TypeDescription { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}

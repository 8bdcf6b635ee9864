using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class WithdrawalSettlementBatchEntryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public bool EdmsEnabled { get; set; }

        public string EdmsUrl { get; set; }

        public string FormattedWithdrawalNotificationCustomerMemberNumber { get; set; }

        public int WithdrawalNotificationCustomerMembershipClassCustomerType { get; set; }

        public string WithdrawalNotificationCustomerOriginIdentifier { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}

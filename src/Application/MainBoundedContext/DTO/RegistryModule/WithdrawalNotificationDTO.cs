/*
 * Carries a withdrawal notification's id with a few customer identifiers and the EdmsUrl and
 * EdmsEnabled pair; the membership class customer type is held as a byte here.
 */
using System;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class WithdrawalNotificationDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public string FormattedCustomerMemberNumber { get; set; }

        public byte CustomerMembershipClassCustomerType { get; set; }

        public string CustomerOriginIdentifier { get; set; }

        public string EdmsUrl { get; set; }

        public bool EdmsEnabled { get; set; }
    }
}

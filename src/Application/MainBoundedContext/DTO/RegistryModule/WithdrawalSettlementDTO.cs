/*
 * Carries one settlement line of a withdrawal notification against a customer account, holding
 * principal, interest and carry-forward amounts as decimals, with a reference.
 */
using System;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class WithdrawalSettlementDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid WithdrawalNotificationId { get; set; }

        public Guid CustomerAccountId { get; set; }

        public decimal Principal { get; set; }

        public decimal Interest { get; set; }

        public decimal CarryForwards { get; set; }

        public string Reference { get; set; }
    }
}

/*
 * Data holder for one settlement line of a withdrawal notification against a customer account. It
 * holds decimal principal, interest and carry-forward amounts and a reference.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.WithdrawalSettlementAgg
{
    public class WithdrawalSettlement : Entity
    {
        public Guid WithdrawalNotificationId { get; set; }

        public Guid CustomerAccountId { get; set; }

        public decimal Principal { get; set; }

        public decimal Interest { get; set; }

        public decimal CarryForwards { get; set; }

        public string Reference { get; set; }
    }
}

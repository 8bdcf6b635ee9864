/*
 * Data holder linking a withdrawal settlement mode to a commission by id, with a virtual
 * Commission navigation property.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CommissionAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.WithdrawalSettlementModeCommissionAgg
{
    public class WithdrawalSettlementModeCommission : Entity
    {
        public Guid WithdrawalSettlementModeId { get; set; }

        public Guid CommissionId { get; set; }

        public virtual Commission Commission { get; set; }
    }
}

/*
 * Links a withdrawal settlement mode to a commission by id, and can also carry that commission as
 * a nested CommissionDTO from the accounts module.
 */
using System;
using Application.MainBoundedContext.DTO.AccountsModule;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class WithdrawalSettlementModeCommissionDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid WithdrawalSettlementModeId { get; set; }

        public Guid CommissionId { get; set; }

        public CommissionDTO Commission { get; set; }
    }
}

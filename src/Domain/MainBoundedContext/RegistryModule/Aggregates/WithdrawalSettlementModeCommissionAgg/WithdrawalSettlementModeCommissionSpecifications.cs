/*
 * Filter selecting the commission links whose WithdrawalSettlementModeId equals the given id,
 * giving every commission attached to one settlement mode.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.WithdrawalSettlementModeCommissionAgg
{
    public static class WithdrawalSettlementModeCommissionSpecifications
    {
        public static Specification<WithdrawalSettlementModeCommission> WithdrawalSettlementModeCommissionWithWithdrawalSettlementModeId(Guid withdrawalSettlementModeId)
        {
            return new DirectSpecification<WithdrawalSettlementModeCommission>(c => c.WithdrawalSettlementModeId == withdrawalSettlementModeId);
        }
    }
}

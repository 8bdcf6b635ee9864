/*
 * Creates a WithdrawalSettlementModeCommission pairing a mode id with a commission id, calls
 * GenerateNewIdentity and returns it. Nothing here prevents the same pair from being created
 * twice.
 */
using System;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.WithdrawalSettlementModeCommissionAgg
{
    public static class WithdrawalSettlementModeCommissionFactory
    {
        public static WithdrawalSettlementModeCommission CreateWithdrawalSettlementModeCommission(Guid withdrawalSettlementModeId, Guid commissionId)
        {
            var withdrawalSettlementModeCommission = new WithdrawalSettlementModeCommission { WithdrawalSettlementModeId = withdrawalSettlementModeId, CommissionId = commissionId };

            withdrawalSettlementModeCommission.GenerateNewIdentity();

            return withdrawalSettlementModeCommission;
        }
    }
}

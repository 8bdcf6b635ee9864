/*
 * Creates a WithdrawalSettlementMode from the two product ids, the description and two flags,
 * calls GenerateNewIdentity and returns it. IsDefault and IsLocked are not touched, so a new mode
 * starts with both false until SetAsDefault or Lock is called.
 */
using System;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.WithdrawalSettlementModeAgg
{
    public static class WithdrawalSettlementModeFactory
    {
        public static WithdrawalSettlementMode CreateWithdrawalSettlementMode(Guid consolidationInvestmentProductId, Guid savingsProductId, string description, bool chargeUnconsolidatedBalance, bool suppressNettingOff)
        {
            var withdrawalSettlementMode = new WithdrawalSettlementMode
            {
                ConsolidationInvestmentProductId = consolidationInvestmentProductId,
                SavingsProductId = savingsProductId,
                Description = description,
                ChargeUnconsolidatedBalance = chargeUnconsolidatedBalance,
                SuppressNettingOff = suppressNettingOff
            };

            withdrawalSettlementMode.GenerateNewIdentity();

            return withdrawalSettlementMode;
        }
    }
}

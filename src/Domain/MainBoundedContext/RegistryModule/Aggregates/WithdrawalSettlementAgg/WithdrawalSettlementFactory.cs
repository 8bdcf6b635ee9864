/*
 * Creates a WithdrawalSettlement from the notification and account ids, the three decimal amounts
 * and a reference, with no range checks. It then calls GenerateNewIdentity and returns the
 * settlement.
 */
using System;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.WithdrawalSettlementAgg
{
    public static class WithdrawalSettlementFactory
    {
        public static WithdrawalSettlement CreateWithdrawalSettlement(Guid withdrawalNotificationId, Guid customerAccountId, decimal principal, decimal interest, decimal carryForwards, string reference)
        {
            // Zero or negative amounts are stored exactly as given.
            var withdrawalSettlement = new WithdrawalSettlement
            {
                WithdrawalNotificationId = withdrawalNotificationId,
                CustomerAccountId = customerAccountId,
                Principal = principal,
                Interest = interest,
                CarryForwards = carryForwards,
                Reference = reference
            };

            withdrawalSettlement.GenerateNewIdentity();

            return withdrawalSettlement;
        }
    }
}

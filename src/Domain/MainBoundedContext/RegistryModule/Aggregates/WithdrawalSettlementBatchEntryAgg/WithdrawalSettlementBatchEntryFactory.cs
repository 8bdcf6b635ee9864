/*
 * Creates a WithdrawalSettlementBatchEntry linking a batch id and a notification id with a
 * reference. It calls GenerateNewIdentity and returns the entry, with Status left at 0 and
 * ExceptionMessage null.
 */
using System;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.WithdrawalSettlementBatchEntryAgg
{
    public static class WithdrawalSettlementBatchEntryFactory
    {
        public static WithdrawalSettlementBatchEntry CreateWithdrawalSettlementBatchEntry(Guid withdrawalSettlementBatchId, Guid withdrawalNotificationId, string reference)
        {
            var withdrawalSettlementBatchEntry = new WithdrawalSettlementBatchEntry { WithdrawalSettlementBatchId = withdrawalSettlementBatchId, WithdrawalNotificationId = withdrawalNotificationId, Reference = reference };

            withdrawalSettlementBatchEntry.GenerateNewIdentity();

            return withdrawalSettlementBatchEntry;
        }
    }
}

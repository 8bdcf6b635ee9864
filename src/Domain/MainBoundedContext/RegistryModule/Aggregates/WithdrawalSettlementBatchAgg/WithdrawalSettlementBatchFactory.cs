/*
 * Creates a WithdrawalSettlementBatch with branch, category, reference and priority, then calls
 * GenerateNewIdentity. Batch number, status and the audit and authorization fields stay at their
 * defaults.
 */
using System;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.WithdrawalSettlementBatchAgg
{
    public static class WithdrawalSettlementBatchFactory
    {
        public static WithdrawalSettlementBatch CreateWithdrawalSettlementBatch(Guid branchId, int category, string reference, int priority)
        {
            // The int priority is narrowed to a byte. In the default unchecked context, a priority
            // of 300 becomes 44.
            var withdrawalSettlementBatch = new WithdrawalSettlementBatch { BranchId = branchId, Category = category, Reference = reference, Priority = (byte)priority };

            withdrawalSettlementBatch.GenerateNewIdentity();

            return withdrawalSettlementBatch;
        }
    }
}

/*
 * Builds a new accrued-interest batch from branch, spool, month, reference and priority, then
 * gives it a new identity.
 */
using System;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.AccruedInterestBatchAgg
{
    public static class AccruedInterestBatchFactory
    {
        public static AccruedInterestBatch CreateAccruedInterestBatch(Guid branchId, Guid customerAccountBalanceSpoolId, int month, string reference, int priority)
        {
            // Month and priority arrive as int and are narrowed to byte; in an unchecked context
            // 257 would become 1.
            var accruedInterestBatch = new AccruedInterestBatch
            {
                BranchId = branchId,
                CustomerAccountBalanceSpoolId = customerAccountBalanceSpoolId,
                Month = (byte)month,
                Reference = reference,
                Priority = (byte)priority
            };

            accruedInterestBatch.GenerateNewIdentity();

            return accruedInterestBatch;
        }
    }
}

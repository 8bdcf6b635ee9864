/*
 * Creates a refund batch with a new identity from the branch, posting period, reference, month and
 * priority. Status, value date and the review fields keep their defaults.
 */
using System;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.RefundBatchAgg
{
    public static class RefundBatchFactory
    {
        public static RefundBatch CreateRefundBatch(Guid branchId, Guid postingPeriodId, string reference, int month, int priority)
        {
            var refundBatch = new RefundBatch();

            refundBatch.GenerateNewIdentity();

            refundBatch.BranchId = branchId;

            refundBatch.PostingPeriodId = postingPeriodId;

            refundBatch.Reference = reference;

            refundBatch.Month = month;

            // The int priority is narrowed to fit the byte property.
            refundBatch.Priority = (byte)priority;

            return refundBatch;
        }
    }
}

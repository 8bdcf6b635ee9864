/*
 * Filters refund batches by an inclusive creation-date window and an exact status, optionally
 * narrowed by text. The second method also restricts the result to a single branch.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.RefundBatchAgg
{
    public static class RefundBatchSpecifications
    {
        public static Specification<RefundBatch> RefundBatchesWithDateRangeAndStatus(DateTime startDate, DateTime endDate, int status, string text)
        {
            var refundBatchStatus = (byte)status;

            Specification<RefundBatch> specification = new DirectSpecification<RefundBatch>(c => c.CreatedDate >= startDate && c.CreatedDate <= endDate && c.Status == refundBatchStatus);

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            int batchNumber;

            // Numeric text such as "15" matches batch number 15 or any reference containing "15".
            // In this case the creating user is not searched.
            if (int.TryParse(text, out batchNumber))
                return specification & new DirectSpecification<RefundBatch>(c => c.BatchNumber == batchNumber || c.Reference.Contains(text));

            // Other text is a substring match on the reference or the creating user.
            return specification & new DirectSpecification<RefundBatch>(c => c.Reference.Contains(text) || c.CreatedBy.Contains(text));
        }

        public static Specification<RefundBatch> RefundBatchesWithDateRangeAndBranch(DateTime startDate, DateTime endDate, Guid branchId, int status, string text)
        {
            return RefundBatchesWithDateRangeAndStatus(startDate, endDate, status, text) & new DirectSpecification<RefundBatch>(c => c.BranchId == branchId);
        }
    }
}

/*
 * Builds query specifications for accrued-interest batches. One filters by status, creation date
 * range and optional search text, and an overload adds a restriction to a set of branches.
 */
using System;
using System.Linq;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.AccruedInterestBatchAgg
{
    public static class AccruedInterestBatchSpecifications
    {
        /// <summary>
        /// Batches of the status created within the dates whose reference or spool reference holds the text.
        /// </summary>
        public static Specification<AccruedInterestBatch> AccruedInterestBatchesWithDateRangeAndStatus(DateTime startDate, DateTime endDate, int status, string text)
        {
            // Both ends are inclusive and compared with the time of day, so an endDate at midnight
            // excludes batches created later that day.
            Specification<AccruedInterestBatch> specification = new DirectSpecification<AccruedInterestBatch>(b => b.Status == status && b.CreatedDate >= startDate && b.CreatedDate <= endDate);

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            // Lowering both sides makes the match case-insensitive.
            text = text.Trim().ToLower();

            return specification & new DirectSpecification<AccruedInterestBatch>(b => b.Reference.ToLower().Contains(text) || b.CustomerAccountBalanceSpool.Reference.ToLower().Contains(text));
        }

        public static Specification<AccruedInterestBatch> AccruedInterestBatchesWithDateRangeAndStatus(DateTime startDate, DateTime endDate, int status, string text, Guid[] branchIds)
        {
            // The branch condition is ANDed on, and an empty array matches no batch.
            return AccruedInterestBatchesWithDateRangeAndStatus(startDate, endDate, status, text) & new DirectSpecification<AccruedInterestBatch>(b => branchIds.Contains(b.BranchId));
        }
    }
}

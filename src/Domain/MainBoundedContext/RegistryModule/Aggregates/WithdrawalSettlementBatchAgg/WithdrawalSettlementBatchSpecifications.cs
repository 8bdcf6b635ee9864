/*
 * Builds filters for settlement batches: a status within a whole-day created-date window,
 * optionally narrowed to one branch. Each filter is joined by & with TextSpec. TextSpec matches
 * trimmed, lowered text inside the reference, audit remarks or authorization remarks, or returns a
 * TrueSpecification when the text is blank.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.WithdrawalSettlementBatchAgg
{
    public static class WithdrawalSettlementBatchSpecifications
    {
        public static Specification<WithdrawalSettlementBatch> WithdrawalSettlementBatchesWithDateRangeAndStatus(DateTime startDate, DateTime endDate, int status, string text)
        {
            var fromDate = startDate.Date;
            // The end day is moved to the next midnight and compared with <, so a batch created at
            // 23:59 on the end day is still included.
            var toDate = endDate.Date.AddDays(1);

            return new DirectSpecification<WithdrawalSettlementBatch>(c => c.Status == status && c.CreatedDate >= fromDate && c.CreatedDate < toDate) & TextSpec(text);
        }

        public static Specification<WithdrawalSettlementBatch> WithdrawalSettlementBatchesWithDateRangeAndBranch(DateTime startDate, DateTime endDate, Guid branchId, int status, string text)
        {
            // This reuses the status-and-date filter and adds the branch test, so both methods
            // share the same date and text rules.
            return WithdrawalSettlementBatchesWithDateRangeAndStatus(startDate, endDate, status, text) & new DirectSpecification<WithdrawalSettlementBatch>(c => c.BranchId == branchId);
        }

        private static Specification<WithdrawalSettlementBatch> TextSpec(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<WithdrawalSettlementBatch>();

            text = text.Trim().ToLower();

            return new DirectSpecification<WithdrawalSettlementBatch>(c => c.Reference.ToLower().Contains(text)
                || c.AuditRemarks.ToLower().Contains(text)
                || c.AuthorizationRemarks.ToLower().Contains(text));
        }
    }
}

/*
 * Builds the batch listing predicate from status and created-date window, with an optional branch
 * set and an optional case-insensitive text search.
 */
using System;
using System.Linq;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.EmolumentBatchAgg
{
    public static class EmolumentBatchSpecifications
    {
        public static Specification<EmolumentBatch> EmolumentBatchesWithDateRangeAndStatus(DateTime startDate, DateTime endDate, int status, string text, Guid[] branchIds)
        {
            var from = startDate.Date;
            // Both bounds move to midnight and the end moves one day later, giving a half-open
            // range of whole days: start 15:00 on day 1 and end 09:00 on day 3 cover day 1 00:00
            // up to but excluding day 4 00:00.
            var to = endDate.Date.AddDays(1);

            Specification<EmolumentBatch> specification = new DirectSpecification<EmolumentBatch>(b => b.Status == status && b.CreatedDate >= from && b.CreatedDate < to);

            // An empty branchIds array adds no branch condition; a null array makes Any throw
            // ArgumentNullException.
            if (branchIds.Any())
                specification &= new DirectSpecification<EmolumentBatch>(b => branchIds.Contains(b.BranchId));

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            text = text.Trim().ToLower();

            return specification & new DirectSpecification<EmolumentBatch>(b => b.Reference.ToLower().Contains(text) || b.EmolumentType.Description.ToLower().Contains(text));
        }
    }
}

/*
 * Filters petty cash requests by exact status and a creation date window, optionally narrowed by
 * text, and then either by a set of branch ids or by one branch. Both narrower overloads reuse the
 * base filter and AND their branch predicate onto it.
 */
using System;
using System.Linq;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.PettyCashRequestAgg
{
    public static class PettyCashRequestSpecifications
    {
        public static Specification<PettyCashRequest> PettyCashRequestWithDateRangeAndFullText(DateTime startDate, DateTime endDate, int status, string text)
        {
            var from = startDate.Date;
            // The exclusive upper bound sits at midnight after the end day, so the whole end day
            // is included whatever time endDate carries.
            var to = endDate.Date.AddDays(1);

            Specification<PettyCashRequest> specification = new DirectSpecification<PettyCashRequest>(r => r.Status == status && r.CreatedDate >= from && r.CreatedDate < to);

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            text = text.Trim().ToLower();

            // The trimmed, lowercased text must appear in one of the two descriptions, the
            // reference or the document reference number.
            return specification & new DirectSpecification<PettyCashRequest>(r => r.PrimaryDescription.ToLower().Contains(text) || r.SecondaryDescription.ToLower().Contains(text)
                || r.Reference.ToLower().Contains(text) || r.DocumentReferenceNumber.ToLower().Contains(text));
        }

        public static Specification<PettyCashRequest> PettyCashRequestWithDateRangeAndFullText(DateTime startDate, DateTime endDate, int status, string text, Guid[] branchIds)
        {
            // An empty branchIds array matches no request.
            return PettyCashRequestWithDateRangeAndFullText(startDate, endDate, status, text) & new DirectSpecification<PettyCashRequest>(r => branchIds.Contains(r.BranchId));
        }

        public static Specification<PettyCashRequest> PettyCashRequestWithBranchIdAndDateRangeAndFullText(Guid branchId, DateTime startDate, DateTime endDate, int status, string text)
        {
            return PettyCashRequestWithDateRangeAndFullText(startDate, endDate, status, text) & new DirectSpecification<PettyCashRequest>(r => r.BranchId == branchId);
        }
    }
}

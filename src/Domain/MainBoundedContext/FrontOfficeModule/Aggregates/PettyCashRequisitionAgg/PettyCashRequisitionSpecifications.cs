/*
 * Filters petty cash requisitions by exact status and a creation date window with optional text,
 * then by a set of branches or by one cashier. Branch filtering goes through the PettyCashier
 * navigation because a requisition has no branch of its own.
 */
using System;
using System.Linq;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.PettyCashRequisitionAgg
{
    public static class PettyCashRequisitionSpecifications
    {
        public static Specification<PettyCashRequisition> PettyCashRequisitionWithDateRangeAndFullText(DateTime startDate, DateTime endDate, int status, string text)
        {
            var from = startDate.Date;
            // Midnight after the end day is an exclusive bound: a start on day D at 10:30 and an
            // end on day E at 09:00 give D 00:00 up to E+1 00:00.
            var to = endDate.Date.AddDays(1);

            Specification<PettyCashRequisition> specification = new DirectSpecification<PettyCashRequisition>(r => r.Status == status && r.CreatedDate >= from && r.CreatedDate < to);

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            text = text.Trim().ToLower();

            // Besides the requisition's own fields, the search also matches the cashier's
            // description.
            return specification & new DirectSpecification<PettyCashRequisition>(r => r.PrimaryDescription.ToLower().Contains(text) || r.SecondaryDescription.ToLower().Contains(text)
                || r.Reference.ToLower().Contains(text) || r.DocumentReferenceNumber.ToLower().Contains(text) || r.PettyCashier.Description.ToLower().Contains(text));
        }

        public static Specification<PettyCashRequisition> PettyCashRequisitionWithDateRangeAndFullText(DateTime startDate, DateTime endDate, int status, string text, Guid[] branchIds)
        {
            // An empty branchIds array matches nothing.
            return PettyCashRequisitionWithDateRangeAndFullText(startDate, endDate, status, text) & new DirectSpecification<PettyCashRequisition>(r => branchIds.Contains(r.PettyCashier.BranchId));
        }

        public static Specification<PettyCashRequisition> PettyCashRequisitionWithPettyCashierIdAndDateRangeAndFullText(Guid pettyCashierId, DateTime startDate, DateTime endDate, int status, string text)
        {
            return PettyCashRequisitionWithDateRangeAndFullText(startDate, endDate, status, text) & new DirectSpecification<PettyCashRequisition>(r => r.PettyCashierId == pettyCashierId);
        }
    }
}

/*
 * Builds filters over teller cash requisitions from a base filter on status and a whole-day
 * creation date range. The base filter is optionally narrowed by a case-insensitive text search.
 * Two further methods add a branch-list or single-branch condition on top of it with &.
 */
using System;
using System.Linq;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.TellerCashRequisitionAgg
{
    public static class TellerCashRequisitionSpecifications
    {
        public static Specification<TellerCashRequisition> TellerCashRequisitionWithDateRangeAndFullText(DateTime startDate, DateTime endDate, int status, string text)
        {
            var from = startDate.Date;
            // The upper bound is midnight after endDate and is exclusive, so the whole last day is
            // included; for example, a start of day 3 at 14:00 and an end of day 5 at 09:00 cover
            // day 3 at 00:00 up to but not including day 6 at 00:00.
            var to = endDate.Date.AddDays(1);

            Specification<TellerCashRequisition> specification = new DirectSpecification<TellerCashRequisition>(r => r.Status == status && r.CreatedDate >= from && r.CreatedDate < to);

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            text = text.Trim().ToLower();

            // The text must appear in one of five fields: either description, the reference, the
            // document reference number, or the teller's description.
            return specification & new DirectSpecification<TellerCashRequisition>(r => r.PrimaryDescription.ToLower().Contains(text) || r.SecondaryDescription.ToLower().Contains(text)
                || r.Reference.ToLower().Contains(text) || r.DocumentReferenceNumber.ToLower().Contains(text) || r.Teller.Description.ToLower().Contains(text));
        }

        public static Specification<TellerCashRequisition> TellerCashRequisitionWithDateRangeAndFullText(DateTime startDate, DateTime endDate, int status, string text, Guid[] branchIds)
        {
            return TellerCashRequisitionWithDateRangeAndFullText(startDate, endDate, status, text) & new DirectSpecification<TellerCashRequisition>(r => branchIds.Contains(r.BranchId));
        }

        public static Specification<TellerCashRequisition> TellerCashRequisitionWithBranchIdAndDateRangeAndFullText(Guid branchId, DateTime startDate, DateTime endDate, int status, string text)
        {
            return TellerCashRequisitionWithDateRangeAndFullText(startDate, endDate, status, text) & new DirectSpecification<TellerCashRequisition>(r => r.BranchId == branchId);
        }
    }
}

/*
 * Filters reschedule requests by an inclusive creation-date window and an exact status. It can
 * further narrow them by text and by a branch list.
 */
using System;
using System.Linq;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanRescheduleRequestAgg
{
    public static class LoanRescheduleRequestSpecifications
    {
        public static Specification<LoanRescheduleRequest> LoanRescheduleRequestWithStatusAndFullText(DateTime startDate, DateTime endDate, int status, string text, int customerFilter)
        {
            // Narrowed once, so the lambda captures a byte to compare with the Status column.
            var requestStatus = (byte)status;

            Specification<LoanRescheduleRequest> specification = new DirectSpecification<LoanRescheduleRequest>(c => c.CreatedDate >= startDate && c.CreatedDate <= endDate && c.Status == requestStatus);

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            // Text matches either the account's customer, through CustomerTextSpecification with
            // customerFilter, or a substring of the reference or the creating user. Either side is
            // enough.
            return specification & (CustomerTextSpecification.Through<LoanRescheduleRequest>(c => c.CustomerAccount.Customer, text, customerFilter) | new DirectSpecification<LoanRescheduleRequest>(c => c.Reference.Contains(text) || c.CreatedBy.Contains(text)));
        }

        public static Specification<LoanRescheduleRequest> LoanRescheduleRequestWithStatusAndFullTextAndBranches(DateTime startDate, DateTime endDate, int status, string text, int customerFilter, Guid[] branchIds)
        {
            // An empty branchIds array excludes every request.
            return LoanRescheduleRequestWithStatusAndFullText(startDate, endDate, status, text, customerFilter) & new DirectSpecification<LoanRescheduleRequest>(c => branchIds.Contains(c.BranchId));
        }
    }
}

/*
 * Builds loan case filters by customer and a set of int statuses, optionally narrowed to one loan
 * product, with a fixed set of in-process statuses.
 */
using System;
using System.Linq;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanCaseAgg
{
    public static class LoanCaseSpecifications
    {
        /// <summary>
        /// Ten statuses from two enums, all cast to int. Every spec built by
        /// LoanCaseWithCustomerIdInProcess shares this array.
        /// </summary>
        private static readonly int[] _inProcessStatuses =
        {
            (int)LoanCaseStatus.Registered, (int)LoanCaseStatus.Appraised, (int)LoanCaseStatus.Approved, (int)LoanCaseStatus.Audited,
            (int)BackOfficeLoanCaseStatusesEnum.PendingForProcessing, (int)BackOfficeLoanCaseStatusesEnum.PendingInitiatedProcessingAudit,
            (int)BackOfficeLoanCaseStatusesEnum.PendingInitiatedProcessingAuthorization, (int)BackOfficeLoanCaseStatusesEnum.PendingModifiedProcessingAudit,
            (int)BackOfficeLoanCaseStatusesEnum.PendingModifiedProcessingAuthorization, (int)BackOfficeLoanCaseStatusesEnum.ProcessingAuthorized
        };

        public static Specification<LoanCase> LoanCaseWithCustomerIdInProcess(Guid customerId)
        {
            return LoanCaseWithCustomerIdAndStatuses(customerId, _inProcessStatuses);
        }

        public static Specification<LoanCase> LoanCaseWithCustomerIdAndStatuses(Guid customerId, int[] statuses)
        {
            // The array is captured by reference, so changes made to it after the spec is built
            // affect matching. An empty array matches no case.
            return new DirectSpecification<LoanCase>(c => c.CustomerId == customerId && statuses.Contains(c.Status));
        }

        public static Specification<LoanCase> LoanCaseWithCustomerIdAndLoanProductIdAndStatuses(Guid customerId, Guid loanProductId, int[] statuses)
        {
            // Adds a product id condition to the customer and status match.
            return LoanCaseWithCustomerIdAndStatuses(customerId, statuses) & new DirectSpecification<LoanCase>(c => c.LoanProductId == loanProductId);
        }
    }
}

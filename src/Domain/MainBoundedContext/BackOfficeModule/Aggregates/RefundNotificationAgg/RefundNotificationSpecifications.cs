/*
 * Composes query specifications over refund notifications. RefundNotificationFullText builds the
 * date range and adds the private TextSpec. The status overloads add StatusSpec, and the branch
 * variants then add a single-branch or branch-list clause, with every piece joined by &.
 * DefaultSpec and TextSpec return a TrueSpecification when there is nothing to filter, so callers
 * can combine results without branching.
 */
using System;
using System.Linq;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.RefundNotificationAgg
{
    public static class RefundNotificationSpecifications
    {
        public static Specification<RefundNotification> DefaultSpec()
        {
            return new TrueSpecification<RefundNotification>();
        }

        public static Specification<RefundNotification> RefundNotificationWithCustomerId(Guid customerId, Guid debitCustomerAccountId, Guid creditCustomerAccountId)
        {
            // All three ids must match exactly; here none of them is nullable.
            return new DirectSpecification<RefundNotification>(c => c.CustomerId == customerId && c.DebitCustomerAccountId == debitCustomerAccountId && c.CreditCustomerAccountId == creditCustomerAccountId);
        }

        public static Specification<RefundNotification> RefundNotificationFullText(DateTime startDate, DateTime endDate, string text, int customerFilter)
        {
            // Both bounds are inclusive and include the time of day, so an endDate at midnight
            // excludes records created later on that date.
            Specification<RefundNotification> specification = new DirectSpecification<RefundNotification>(c => c.CreatedDate >= startDate && c.CreatedDate <= endDate);

            return specification & TextSpec(text, customerFilter);
        }

        public static Specification<RefundNotification> RefundNotificationWithStatusAndFullText(DateTime startDate, DateTime endDate, int status, string text, int customerFilter, bool includeBatchStatus)
        {
            return RefundNotificationFullText(startDate, endDate, text, customerFilter) & StatusSpec(status, includeBatchStatus);
        }

        public static Specification<RefundNotification> RefundNotificationWithStatusAndFullText(Guid branchId, DateTime startDate, DateTime endDate, int status, string text, int customerFilter, bool includeBatchStatus)
        {
            return RefundNotificationWithStatusAndFullText(startDate, endDate, status, text, customerFilter, includeBatchStatus) & new DirectSpecification<RefundNotification>(c => c.BranchId == branchId);
        }

        public static Specification<RefundNotification> RefundNotificationWithStatusAndFullTextAndBranches(DateTime startDate, DateTime endDate, int status, string text, int customerFilter, bool includeBatchStatus, Guid[] branchIds)
        {
            // Contains over the captured array is a membership test, and an empty array matches no
            // notification.
            return RefundNotificationWithStatusAndFullText(startDate, endDate, status, text, customerFilter, includeBatchStatus) & new DirectSpecification<RefundNotification>(c => branchIds.Contains(c.BranchId));
        }

        private static Specification<RefundNotification> StatusSpec(int status, bool includeBatchStatus)
        {
            var refundNotificationStatus = (byte)status;

            // With includeBatchStatus true, both batched and unbatched notifications of the status
            // match; otherwise batched ones are dropped.
            if (includeBatchStatus)
                return new DirectSpecification<RefundNotification>(c => c.Status == refundNotificationStatus);

            return new DirectSpecification<RefundNotification>(c => c.Status == refundNotificationStatus && !c.IsBatched);
        }

        private static Specification<RefundNotification> TextSpec(string text, int customerFilter)
        {
            // Blank text yields a TrueSpecification, so joining it with the date range leaves the
            // range unchanged.
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<RefundNotification>();

            return new DirectSpecification<RefundNotification>(c => c.Remarks.Contains(text) || c.RefundType.Description.Contains(text));
        }
    }
}

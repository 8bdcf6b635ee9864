/*
 * Builds query specifications over refund batch entries: by batch, by batch with status and
 * optional text, by notification, by batch and account pair, and a queue selector. The queue
 * selector picks pending entries of authorized batches created within a day window. Each method
 * returns a DirectSpecification built from a lambda, and the text overload joins two of them with
 * &.
 */
using System;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.RefundBatchEntryAgg
{
    public static class RefundBatchEntrySpecifications
    {
        public static Specification<RefundBatchEntry> RefundBatchEntryWithRefundBatchId(Guid refundBatchId)
        {
            return new DirectSpecification<RefundBatchEntry>(c => c.RefundBatchId == refundBatchId);
        }

        public static Specification<RefundBatchEntry> RefundBatchEntryWithRefundBatchId(Guid refundBatchId, int status, string text, int customerFilter)
        {
            // Casting once outside the lambda lets the expression compare the byte Status column
            // with a captured byte value.
            var refundBatchEntryStatus = (byte)status;

            Specification<RefundBatchEntry> specification = new DirectSpecification<RefundBatchEntry>(c => c.RefundBatchId == refundBatchId && c.Status == refundBatchEntryStatus);

            // Null or blank text skips the search clause, so only the batch id and status filter
            // the entries.
            if (string.IsNullOrWhiteSpace(text))
                return specification;

            return specification & new DirectSpecification<RefundBatchEntry>(c => c.Remarks.Contains(text) || c.RefundType.Description.Contains(text));
        }

        public static Specification<RefundBatchEntry> RefundBatchEntryWithRefundNotificationId(Guid refundNotificationId)
        {
            return new DirectSpecification<RefundBatchEntry>(c => c.RefundNotificationId == refundNotificationId);
        }

        public static Specification<RefundBatchEntry> RefundBatchEntryWithRefundBatchIdAndCustomerAccountId(Guid refundBatchId, Guid? debitCustomerAccountId, Guid? creditCustomerAccountId)
        {
            // In C# semantics a null account argument matches only entries whose account on that
            // side is also null.
            return new DirectSpecification<RefundBatchEntry>(c => c.RefundBatchId == refundBatchId && c.DebitCustomerAccountId == debitCustomerAccountId && c.CreditCustomerAccountId == creditCustomerAccountId);
        }

        public static Specification<RefundBatchEntry> QueableRefundBatchEntries(int daysCap)
        {
            var pending = (byte)RefundBatchEntryStatus.Pending;

            var authorized = (byte)BatchStatus.Authorized;

            // Fixed when the specification is built: with daysCap 3, an entry qualifies if it was
            // created no earlier than three days before that moment.
            var cutOffDate = DateTime.Now.AddDays(-daysCap);

            return new DirectSpecification<RefundBatchEntry>(c => c.Status == pending && c.RefundBatch.Status == authorized && c.CreatedDate >= cutOffDate);
        }
    }
}

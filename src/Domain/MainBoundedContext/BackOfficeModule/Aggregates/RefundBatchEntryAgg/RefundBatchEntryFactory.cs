/*
 * Builds a new RefundBatchEntry with a fresh identity, the given references, amounts and remarks,
 * and a creation time from the local clock; Status is left at 0.
 */
using System;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.RefundBatchEntryAgg
{
    public static class RefundBatchEntryFactory
    {
        public static RefundBatchEntry CreateRefundBatchEntry(Guid refundBatchId, int entryType, Guid? refundNotificationId, Guid? refundTypeId, Guid? customerId, Guid? debitCustomerAccountId, Guid? creditCustomerAccountId, decimal principal, decimal interest, string remarks)
        {
            var refundBatchEntry = new RefundBatchEntry();

            refundBatchEntry.GenerateNewIdentity();

            refundBatchEntry.RefundBatchId = refundBatchId;

            // The int is narrowed to byte, so in an unchecked context only the low 8 bits survive:
            // 1 stays 1, but 257 would become 1.
            refundBatchEntry.EntryType = (byte)entryType;

            refundBatchEntry.RefundNotificationId = refundNotificationId;

            refundBatchEntry.RefundTypeId = refundTypeId;

            refundBatchEntry.CustomerId = customerId;

            refundBatchEntry.DebitCustomerAccountId = debitCustomerAccountId;

            refundBatchEntry.CreditCustomerAccountId = creditCustomerAccountId;

            refundBatchEntry.Principal = principal;

            refundBatchEntry.Interest = interest;

            refundBatchEntry.Remarks = remarks;

            // Local time, on the same clock as the DateTime.Now cutoff that
            // QueableRefundBatchEntries compares CreatedDate against.
            refundBatchEntry.CreatedDate = DateTime.Now;

            return refundBatchEntry;
        }
    }
}

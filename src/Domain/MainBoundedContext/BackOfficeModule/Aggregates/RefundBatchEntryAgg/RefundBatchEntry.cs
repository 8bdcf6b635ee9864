/*
 * Persistent record of one line in a refund batch. Only the batch reference is required; the
 * refund notification, refund type, customer and debit and credit accounts are optional. It also
 * carries principal, interest, remarks, an exception message and byte entry-type and status codes.
 */
using System;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.RefundBatchAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.RefundNotificationAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.RefundTypeAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.RefundBatchEntryAgg
{
    public class RefundBatchEntry : Entity
    {
        public Guid RefundBatchId { get; set; }

        public virtual RefundBatch RefundBatch { get; set; }

        public byte EntryType { get; set; }

        public Guid? RefundNotificationId { get; set; }

        public virtual RefundNotification RefundNotification { get; set; }

        public Guid? RefundTypeId { get; set; }

        public virtual RefundType RefundType { get; set; }

        public Guid? CustomerId { get; set; }

        public Guid? DebitCustomerAccountId { get; set; }

        public Guid? CreditCustomerAccountId { get; set; }

        public decimal Principal { get; set; }

        public decimal Interest { get; set; }

        public string Remarks { get; set; }

        /// <summary>
        /// RefundBatchEntrySpecifications compares this field with RefundBatchEntryStatus values
        /// cast to byte, for example Pending in QueableRefundBatchEntries.
        /// </summary>
        public byte Status { get; set; }

        public string ExceptionMessage { get; set; }
    }
}

/*
 * Carries a refund batch entry together with flattened fields of its batch, notification and
 * refund type, plus derived padding and total helpers.
 */
using System;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class RefundBatchEntryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid RefundBatchId { get; set; }

        public int RefundBatchBatchNumber { get; set; }

        public string RefundBatchReference { get; set; }

        public int RefundBatchPriority { get; set; }

        public int EntryType { get; set; }

        /// <summary>
        /// The notification id is nullable, while RefundNotificationSerialNumber stays 0 when none
        /// is set, so the padded form then reads "0000000".
        /// </summary>
        public Guid? RefundNotificationId { get; set; }

        public int RefundNotificationSerialNumber { get; set; }

        public string PaddedRefundNotificationSerialNumber
        {
            get { return string.Format("{0}", RefundNotificationSerialNumber).PadLeft(7, '0'); }
        }

        public int RefundNotificationStatus { get; set; }

        public Guid? RefundTypeId { get; set; }

        public bool RefundTypeRecoverSundryArrearages { get; set; }

        public Guid? CustomerId { get; set; }

        public Guid? DebitCustomerAccountId { get; set; }

        public Guid? CreditCustomerAccountId { get; set; }

        public decimal Principal { get; set; }

        public decimal Interest { get; set; }

        public decimal TotalValue
        {
            // Principal 1000.50 and Interest 75.25 give 1075.75, and decimal addition keeps the
            // cents exact.
            get { return Principal + Interest; }
        }

        public string Remarks { get; set; }

        public int Status { get; set; }

        /// <summary>
        /// ExceptionMessage is stored text only; nothing in this type sets it.
        /// </summary>
        public string ExceptionMessage { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}

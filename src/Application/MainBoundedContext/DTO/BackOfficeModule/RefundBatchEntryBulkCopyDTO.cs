/*
 * Holds a refund batch entry as flat columns only. It does not derive from BindingModelBase, so it
 * has no ValidateAll or error list. EntryType and Status are bytes here but ints in
 * RefundBatchEntryDTO.
 */
using System;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class RefundBatchEntryBulkCopyDTO
    {
        public Guid Id { get; set; }

        public Guid RefundBatchId { get; set; }

        public byte EntryType { get; set; }

        public Guid? RefundNotificationId { get; set; }

        public Guid? RefundTypeId { get; set; }

        public Guid? CustomerId { get; set; }

        public Guid? DebitCustomerAccountId { get; set; }

        public Guid? CreditCustomerAccountId { get; set; }

        /// <summary>
        /// There is no TotalValue here, so Principal and Interest stay separate.
        /// </summary>
        public decimal Principal { get; set; }

        public decimal Interest { get; set; }

        public string Remarks { get; set; }

        public byte Status { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}

/*
 * Carries one recipient entry of a bulk message batch: the batch's id, branch, subject, body and
 * priority flattened in, the customer, the address and contact lines to send to, and creation
 * details.
 */
using System;

namespace Application.MainBoundedContext.DTO.MessagingModule
{
    public class BulkMessageBatchEntryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid BulkMessageBatchId { get; set; }

        public Guid BulkMessageBatchBranchId { get; set; }

        public string BulkMessageBatchMessageSubject { get; set; }

        public string BulkMessageBatchMessageBody { get; set; }

        public byte BulkMessageBatchPriority { get; set; }

        public Guid CustomerId { get; set; }

        /// <summary>
        /// These address names have no underscores, unlike the Address_ names in
        /// BulkMessageBatchEntryBulkCopyDTO, so the two types cannot be mapped by identical
        /// property names.
        /// </summary>
        public string AddressAddressLine1 { get; set; }

        public string AddressAddressLine2 { get; set; }

        public string AddressStreet { get; set; }

        public string AddressPostalCode { get; set; }

        public string AddressCity { get; set; }

        public string AddressEmail { get; set; }

        public string AddressLandLine { get; set; }

        public string AddressMobileLine { get; set; }

        public string AddressInternet { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}

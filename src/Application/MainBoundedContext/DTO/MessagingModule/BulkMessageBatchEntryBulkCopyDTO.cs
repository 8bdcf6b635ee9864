using System;

namespace Application.MainBoundedContext.DTO.MessagingModule
{
    /// <summary>
    /// One row of the bulk message batch entries table, named as its columns are, for a bulk insert.
    /// </summary>
    public class BulkMessageBatchEntryBulkCopyDTO
    {
        public Guid Id { get; set; }

        public Guid BulkMessageBatchId { get; set; }

        public Guid CustomerId { get; set; }

        public string Address_AddressLine1 { get; set; }

        public string Address_AddressLine2 { get; set; }

        public string Address_Street { get; set; }

        public string Address_PostalCode { get; set; }

        public string Address_City { get; set; }

        public string Address_Email { get; set; }

        public string Address_LandLine { get; set; }

        public string Address_MobileLine { get; set; }

        public string Address_Internet { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}

/*
 * Carries a quotation with its supplier's description and the metadata of an attached file as
 * plain properties. Period, QuotationDate and ExpiryDate are stored side by side, and nothing here
 * keeps them consistent with each other.
 */
using System;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class QuotationDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid BranchId { get; set; }

        public Guid SupplierId { get; set; }

        public string SupplierDescription { get; set; }

        public DateTime QuotationDate { get; set; }

        public int Period { get; set; }

        public DateTime ExpiryDate { get; set; }

        public string DocumentNumber { get; set; }

        public string FileName { get; set; }

        public string FileTitle { get; set; }

        public string FileDescription { get; set; }

        public string FileMIMEType { get; set; }

        public string Remarks { get; set; }

        public int ReferenceNumber { get; set; }

        public bool IsLocked { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}

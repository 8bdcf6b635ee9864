/*
 * Holds a goods received note with its supplier, branch, optional location, record and business
 * status codes, payment flag, document number and optional attached file details.
 * PaddedReferenceNumber gives a six-character display form of ReferenceNumber.
 */
using System;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class GoodsReceivedNoteDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid SupplierId { get; set; }

        public string SupplierDescription { get; set; }

        /// <summary>
        /// This id is nullable here, unlike the same-named field on InvoiceDTO, so callers must
        /// handle null.
        /// </summary>
        public Guid? SupplierSupplierTypeGoodsReceivedNotInvoicedChartOfAccountId { get; set; }

        public Guid BranchId { get; set; }

        public Guid? LocationId { get; set; }

        public byte RecordStatus { get; set; }

        public byte Status { get; set; }

        public string Remarks { get; set; }

        public bool IsPaid { get; set; }

        public string DocumentNumber { get; set; }

        public string FileName { get; set; }

        public string FileTitle { get; set; }

        public string FileDescription { get; set; }

        public string FileMIMEType { get; set; }

        public int ReferenceNumber { get; set; }

        public DateTime? AuthorizedDate { get; set; }

        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// E.g. 305 gives "000305". Numbers of six or more digits are returned unchanged.
        /// </summary>
        public string PaddedReferenceNumber
        {
            get { return ReferenceNumber.ToString().PadLeft(6, '0'); }
        }
    }
}

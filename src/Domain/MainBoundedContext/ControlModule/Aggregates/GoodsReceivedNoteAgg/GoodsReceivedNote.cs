/*
 * Holds a goods received note header: supplier id and navigation, branch, optional location,
 * separate record status and status bytes, remarks, a paid flag, a document number, the name,
 * title, description and MIME type of one file, a reference number and an optional authorization
 * date.
 */
using System;
using Domain.MainBoundedContext.ControlModule.Aggregates.SupplierAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.GoodsReceivedNoteAgg
{
    public class GoodsReceivedNote : Entity
    {
        public Guid SupplierId { get; set; }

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

        public virtual Supplier Supplier { get; set; }
    }
}

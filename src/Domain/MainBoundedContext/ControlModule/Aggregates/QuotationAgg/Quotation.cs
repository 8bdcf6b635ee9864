/*
 * Holds a supplier quotation for one branch: its date, a Period, an ExpiryDate, a document number,
 * attached-file metadata, remarks and a ReferenceNumber, plus a lock flag.
 */
using System;
using Domain.MainBoundedContext.ControlModule.Aggregates.SupplierAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.QuotationAgg
{
    public class Quotation : Entity
    {
        public Guid BranchId { get; set; }

        public Guid SupplierId { get; set; }

        public DateTime QuotationDate { get; set; }

        public int Period { get; set; }

        /// <summary>
        /// Stored separately from Period and QuotationDate; nothing here keeps them consistent.
        /// </summary>
        public DateTime ExpiryDate { get; set; }

        public string DocumentNumber { get; set; }

        public string FileName { get; set; }

        public string FileTitle { get; set; }

        public string FileDescription { get; set; }

        public string FileMIMEType { get; set; }

        public string Remarks { get; set; }

        public int ReferenceNumber { get; set; }

        public virtual Supplier Supplier { get; set; }

        /// <summary>
        /// Changed only by Lock and UnLock; QuotationBySupplierIdWithText excludes locked
        /// quotations when validity is enforced.
        /// </summary>
        public bool IsLocked { get; private set; }

        public void Lock()
        {
            IsLocked = true;
        }

        public void UnLock()
        {
            IsLocked = false;
        }
    }
}

/*
 * Holds a purchase order to one supplier for one branch: an expected date, byte RecordStatus and
 * Status, a ReferenceNumber and a nullable AuthorizedDate.
 */
using System;
using Domain.MainBoundedContext.ControlModule.Aggregates.SupplierAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.PurchaseOrderAgg
{
    public class PurchaseOrder : Entity
    {
        public Guid SupplierId { get; set; }

        public Guid BranchId { get; set; }

        public DateTime ExpectedDate { get; set; }

        public byte RecordStatus { get; set; }

        public byte Status { get; set; }

        public int ReferenceNumber { get; set; }

        public DateTime? AuthorizedDate { get; set; }

        public virtual Supplier Supplier { get; set; }
    }
}

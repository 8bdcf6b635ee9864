/*
 * Carries one purchase requisition line, including the parent requisition's ReferenceNumber beside
 * its id; under the flattening ProjectedAs relies on, that name matches a
 * PurchaseRequisition.ReferenceNumber path on the source.
 */
using System;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class PurchaseRequisitionItemDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid PurchaseRequisitionId { get; set; }

        public int PurchaseRequisitionReferenceNumber { get; set; }

        public string Description { get; set; }

        public string Reason { get; set; }

        public decimal Quantity { get; set; }

        public byte Status { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}

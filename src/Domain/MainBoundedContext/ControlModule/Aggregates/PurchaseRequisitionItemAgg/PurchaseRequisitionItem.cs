/*
 * Holds one requested line of a PurchaseRequisition as free text, a Description and Reason rather
 * than an ItemRegister link, plus a Quantity and byte Status.
 */
using System;
using Domain.MainBoundedContext.ControlModule.Aggregates.PurchaseRequisitionAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.PurchaseRequisitionItemAgg
{
    public class PurchaseRequisitionItem : Entity
    {
        public Guid PurchaseRequisitionId { get; set; }

        public string Description { get; set; }

        public string Reason { get; set; }

        public decimal Quantity { get; set; }

        public byte Status { get; set; }

        public virtual PurchaseRequisition PurchaseRequisition { get; set; }
    }
}

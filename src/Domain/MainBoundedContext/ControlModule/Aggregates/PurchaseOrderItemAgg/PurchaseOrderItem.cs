/*
 * Holds one line of a PurchaseOrder: the ItemRegister ordered, an optional QuotationItemId, the
 * Quantity ordered and the QuantitySupplied, a UnitCost, a stored TotalCost and a byte Status.
 */
using System;
using Domain.MainBoundedContext.ControlModule.Aggregates.ItemRegisterAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.PurchaseOrderAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.PurchaseOrderItemAgg
{
    public class PurchaseOrderItem : Entity
    {
        public Guid PurchaseOrderId { get; set; }

        public Guid ItemRegisterId { get; set; }

        /// <summary>
        /// Null when the line does not refer to a quotation item.
        /// </summary>
        public Guid? QuotationItemId { get; set; }

        public decimal Quantity { get; set; }

        public decimal QuantitySupplied { get; set; }

        public decimal UnitCost { get; set; }

        public decimal TotalCost { get; set; }

        public byte Status { get; set; }

        public virtual PurchaseOrder PurchaseOrder { get; set; }

        public virtual ItemRegister ItemRegister { get; set; }
    }
}

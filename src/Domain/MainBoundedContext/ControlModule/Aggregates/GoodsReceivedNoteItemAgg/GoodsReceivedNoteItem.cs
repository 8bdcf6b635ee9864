/*
 * Holds one received line: parent note and item register entry by id and navigation, the purchase
 * order item by id only, quantity, unit cost and a total cost stored as its own value rather than
 * computed, manufacturer, model and serial number, a status byte and its own paid flag.
 */
using System;
using Domain.MainBoundedContext.ControlModule.Aggregates.GoodsReceivedNoteAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.ItemRegisterAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.GoodsReceivedNoteItemAgg
{
    public class GoodsReceivedNoteItem : Entity
    {
        public Guid GoodsReceivedNoteId { get; set; }

        public Guid ItemRegisterId { get; set; }

        public Guid PurchaseOrderItemId { get; set; }

        public decimal Quantity { get; set; }

        public decimal UnitCost { get; set; }

        public decimal TotalCost { get; set; }

        public string Manufacturer { get; set; }

        public string Model { get; set; }

        public string SerialNumber { get; set; }

        public byte Status { get; set; }

        public bool IsPaid { get; set; }

        public virtual GoodsReceivedNote GoodsReceivedNote { get; set; }

        public virtual ItemRegister ItemRegister { get; set; }
    }
}

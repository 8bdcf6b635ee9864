/*
 * Creates a GoodsReceivedNoteItem by calling GenerateNewIdentity and copying each argument onto
 * its matching property; nothing is derived, so the item holds exactly what the caller passes.
 */
using System;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.GoodsReceivedNoteItemAgg
{
    public static class GoodsReceivedNoteItemFactory
    {
        public static GoodsReceivedNoteItem CreateGoodsReceivedNoteItem(Guid goodsReceivedNoteId, Guid itemRegisterId, Guid purchaseOrderItemId, decimal quantity, decimal unitCost, decimal totalCost, string manufacturer, string model, string serialNumber, byte status, bool isPaid)
        {
            var goodsReceivedNoteItem = new GoodsReceivedNoteItem();

            goodsReceivedNoteItem.GenerateNewIdentity();

            goodsReceivedNoteItem.GoodsReceivedNoteId = goodsReceivedNoteId;

            goodsReceivedNoteItem.ItemRegisterId = itemRegisterId;

            goodsReceivedNoteItem.PurchaseOrderItemId = purchaseOrderItemId;

            goodsReceivedNoteItem.Quantity = quantity;

            goodsReceivedNoteItem.UnitCost = unitCost;

            // totalCost is taken from the caller and not recomputed: for a line of 4 at 2.50 the
            // factory does not work out 4 × 2.50 = 10.00 itself.
            goodsReceivedNoteItem.TotalCost = totalCost;

            goodsReceivedNoteItem.Manufacturer = manufacturer;

            goodsReceivedNoteItem.Model = model;

            goodsReceivedNoteItem.SerialNumber = serialNumber;

            goodsReceivedNoteItem.Status = status;

            goodsReceivedNoteItem.IsPaid = isPaid;

            return goodsReceivedNoteItem;
        }
    }
}

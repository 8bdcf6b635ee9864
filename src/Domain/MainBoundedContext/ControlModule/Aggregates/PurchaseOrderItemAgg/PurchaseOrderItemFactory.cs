/*
 * Creates a PurchaseOrderItem with a fresh identity and copies the eight arguments onto it as
 * given, narrowing status to byte.
 */
using System;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.PurchaseOrderItemAgg
{
    public static class PurchaseOrderItemFactory
    {
        public static PurchaseOrderItem CreatePurchaseOrderItem(Guid purchaseOrderId, Guid itemRegisterId, Guid? quotationItemId, decimal quantity, decimal quantitySupplied, decimal unitCost, decimal totalCost, int status)
        {
            var purchaseOrderItem = new PurchaseOrderItem();

            purchaseOrderItem.GenerateNewIdentity();

            purchaseOrderItem.PurchaseOrderId = purchaseOrderId;

            purchaseOrderItem.ItemRegisterId = itemRegisterId;

            purchaseOrderItem.QuotationItemId = quotationItemId;

            purchaseOrderItem.Quantity = quantity;

            // Taken from the caller rather than set to 0, so a new line may start with part
            // already supplied.
            purchaseOrderItem.QuantitySupplied = quantitySupplied;

            purchaseOrderItem.UnitCost = unitCost;

            // Not derived here: 10 units at 4.00 need 40.00 passed explicitly.
            purchaseOrderItem.TotalCost = totalCost;

            purchaseOrderItem.Status = (byte)status;

            return purchaseOrderItem;
        }
    }
}

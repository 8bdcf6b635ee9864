/*
 * Creates a PurchaseRequisitionItem with a fresh identity and copies the five arguments onto it
 * unchanged.
 */
using System;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.PurchaseRequisitionItemAgg
{
    public static class PurchaseRequisitionItemFactory
    {
        public static PurchaseRequisitionItem CreatePurchaseRequisitionItem(Guid purchaseRequisitionId, string description, string reason, decimal quantity, byte status)
        {
            var purchaseRequisitionItem = new PurchaseRequisitionItem();

            purchaseRequisitionItem.GenerateNewIdentity();

            purchaseRequisitionItem.PurchaseRequisitionId = purchaseRequisitionId;

            purchaseRequisitionItem.Description = description;

            purchaseRequisitionItem.Reason = reason;

            purchaseRequisitionItem.Quantity = quantity;

            // Status already arrives as a byte here, so no narrowing happens, unlike the int
            // status taken by the other item factories.
            purchaseRequisitionItem.Status = status;

            return purchaseRequisitionItem;
        }
    }
}

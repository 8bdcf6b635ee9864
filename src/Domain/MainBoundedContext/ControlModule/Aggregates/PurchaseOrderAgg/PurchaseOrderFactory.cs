/*
 * Creates a PurchaseOrder with a fresh identity and the five given values, stored unchanged;
 * ReferenceNumber stays 0, AuthorizedDate stays null and the Supplier navigation is left null.
 */
using System;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.PurchaseOrderAgg
{
    public static class PurchaseOrderFactory
    {
        public static PurchaseOrder CreatePurchaseOrder(Guid supplierId, Guid branchId, DateTime expectedDate, byte recordStatus, byte status)
        {
            var purchaseOrder = new PurchaseOrder();

            purchaseOrder.GenerateNewIdentity();

            purchaseOrder.SupplierId = supplierId;

            purchaseOrder.BranchId = branchId;

            purchaseOrder.ExpectedDate = expectedDate;

            purchaseOrder.RecordStatus = recordStatus;

            purchaseOrder.Status = status;

            return purchaseOrder;
        }
    }
}

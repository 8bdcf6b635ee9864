/*
 * Creates a requisition line: GenerateNewIdentity is called, then the parent requisition, item
 * register entry, both quantities and status are copied from the arguments.
 */
using System;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.RequisitionItemAgg
{
    public static class RequisitionItemFactory
    {
        public static RequisitionItem CreateRequisitionItem(Guid requisitionId, Guid itemRegisterId, decimal quantity, decimal quantityReceived, byte status)
        {
            var requisitionItem = new RequisitionItem();

            requisitionItem.GenerateNewIdentity();

            requisitionItem.RequisitionId = requisitionId;

            requisitionItem.ItemRegisterId = itemRegisterId;

            requisitionItem.Quantity = quantity;

            // The two quantities are stored as passed with no check between them, so 5 received
            // against 3 requested is kept unchanged.
            requisitionItem.QuantityReceived = quantityReceived;

            requisitionItem.Status = status;

            return requisitionItem;
        }
    }
}

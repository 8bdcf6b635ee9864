/*
 * Creates an InvoiceItem with a fresh identity and copies the seven arguments onto it unchanged,
 * apart from narrowing status.
 */
using System;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.InvoiceItemAgg
{
    public static class InvoiceItemFactory
    {
        public static InvoiceItem CreateInvoiceItem(Guid invoiceId, Guid itemRegisterId, Guid goodsReceivedNoteItemId, decimal quantity, decimal unitCost, decimal totalCost, int status)
        {
            var invoiceItem = new InvoiceItem();

            invoiceItem.GenerateNewIdentity();

            invoiceItem.InvoiceId = invoiceId;

            invoiceItem.ItemRegisterId = itemRegisterId;

            invoiceItem.GoodsReceivedNoteItemId = goodsReceivedNoteItemId;

            invoiceItem.Quantity = quantity;

            invoiceItem.UnitCost = unitCost;

            // TotalCost is not computed: for 3 units at 2.50 the caller must pass 7.50.
            invoiceItem.TotalCost = totalCost;

            // The int is narrowed to byte; in an unchecked context 256 becomes 0.
            invoiceItem.Status = (byte)status;

            return invoiceItem;
        }
    }
}

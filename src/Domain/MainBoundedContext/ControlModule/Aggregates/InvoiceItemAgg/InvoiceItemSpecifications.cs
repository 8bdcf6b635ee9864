/*
 * Supplies InvoiceItem specifications: lookups by InvoiceId or by GoodsReceivedNoteItemId, and a
 * per-invoice search that can also filter on the linked ItemRegister.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.InvoiceItemAgg
{
    public static class InvoiceItemSpecifications
    {
        public static Specification<InvoiceItem> DefaultSpec()
        {
            return new TrueSpecification<InvoiceItem>();
        }

        public static Specification<InvoiceItem> InvoiceItemWithInvoiceId(Guid invoiceId)
        {
            return new DirectSpecification<InvoiceItem>(c => c.InvoiceId == invoiceId);
        }

        /// <summary>
        /// Finds the invoice lines tied to one goods-received-note line; the result can hold zero,
        /// one or several items.
        /// </summary>
        public static Specification<InvoiceItem> InvoiceItemWithGoodsReceivedNoteItemId(Guid goodsReceivedNoteItemId)
        {
            return new DirectSpecification<InvoiceItem>(c => c.GoodsReceivedNoteItemId == goodsReceivedNoteItemId);
        }

        public static Specification<InvoiceItem> InvoiceItemByInvoiceIdWithText(Guid invoiceId, string text)
        {
            Specification<InvoiceItem> specification = new DirectSpecification<InvoiceItem>(c => c.InvoiceId == invoiceId);

            // Whitespace-only or null text keeps just the InvoiceId filter; otherwise the item's
            // Description or Code must contain the text.
            if (!string.IsNullOrWhiteSpace(text))
                specification &= new DirectSpecification<InvoiceItem>(c => c.ItemRegister.Description.Contains(text) || c.ItemRegister.Code.Contains(text));

            return specification;
        }
    }
}

/*
 * Builds filters for goods received note lines: match-all, all lines of one note, the lines of one
 * note in one status, all lines tied to one purchase order item, and one note's lines optionally
 * joined with a text match on item register description and code, manufacturer, model and serial
 * number.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.GoodsReceivedNoteItemAgg
{
    public static class GoodsReceivedNoteItemSpecifications
    {
        public static Specification<GoodsReceivedNoteItem> DefaultSpec()
        {
            return new TrueSpecification<GoodsReceivedNoteItem>();
        }

        public static Specification<GoodsReceivedNoteItem> GoodsReceivedNoteItemWithGoodsReceivedNoteId(Guid goodsReceivedNoteId)
        {
            return new DirectSpecification<GoodsReceivedNoteItem>(c => c.GoodsReceivedNoteId == goodsReceivedNoteId);
        }

        public static Specification<GoodsReceivedNoteItem> GoodsReceivedNoteItemByGoodsReceivedNoteIdAndStatus(Guid goodsReceivedNoteId, int status)
        {
            // status is an int compared with the byte Status, so a value outside 0 to 255 returns
            // no lines.
            return new DirectSpecification<GoodsReceivedNoteItem>(c => c.GoodsReceivedNoteId == goodsReceivedNoteId && c.Status == status);
        }

        public static Specification<GoodsReceivedNoteItem> GoodsReceivedNoteItemWithPurchaseOrderItemId(Guid purchaseOrderItemId)
        {
            // Can match lines from many notes, since it filters on the purchase order item alone.
            return new DirectSpecification<GoodsReceivedNoteItem>(c => c.PurchaseOrderItemId == purchaseOrderItemId);
        }

        public static Specification<GoodsReceivedNoteItem> GoodsReceivedNoteItemByGoodsReceivedNoteIdWithText(Guid goodsReceivedNoteId, string text)
        {
            Specification<GoodsReceivedNoteItem> specification = new DirectSpecification<GoodsReceivedNoteItem>(c => c.GoodsReceivedNoteId == goodsReceivedNoteId);

            // Null or whitespace text returns only the note-id filter.
            if (!string.IsNullOrWhiteSpace(text))
                specification &= new DirectSpecification<GoodsReceivedNoteItem>(c => c.ItemRegister.Description.Contains(text) || c.ItemRegister.Code.Contains(text) || c.Manufacturer.Contains(text) || c.Model.Contains(text) || c.SerialNumber.Contains(text));

            return specification;
        }
    }
}

/*
 * Builds filters for dispatch note lines: a match-all filter, a lookup by requisition item, a
 * lookup by dispatch note, and the dispatch note lookup optionally joined with a match on the item
 * register's description or code.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.GoodsDispatchNoteItemAgg
{
    public static class GoodsDispatchNoteItemSpecifications
    {
        public static Specification<GoodsDispatchNoteItem> DefaultSpec()
        {
            return new TrueSpecification<GoodsDispatchNoteItem>();
        }

        public static Specification<GoodsDispatchNoteItem> GoodsDispatchNoteItemWithRequisitionItemId(Guid requisitionItemId)
        {
            // Matches every dispatch line tied to one requisition item, across all dispatch notes.
            return new DirectSpecification<GoodsDispatchNoteItem>(c => c.RequisitionItemId == requisitionItemId);
        }

        public static Specification<GoodsDispatchNoteItem> GoodsDispatchNoteItemWithGoodsDispatchNoteId(Guid goodsDispatchNoteId)
        {
            return new DirectSpecification<GoodsDispatchNoteItem>(c => c.GoodsDispatchNoteId == goodsDispatchNoteId);
        }

        public static Specification<GoodsDispatchNoteItem> GoodsDispatchNoteItemByGoodsDispatchNoteIdWithText(Guid goodsDispatchNoteId, string text)
        {
            Specification<GoodsDispatchNoteItem> specification = new DirectSpecification<GoodsDispatchNoteItem>(c => c.GoodsDispatchNoteId == goodsDispatchNoteId);

            // Null or whitespace text leaves the filter equal to
            // GoodsDispatchNoteItemWithGoodsDispatchNoteId for the same id.
            if (!string.IsNullOrWhiteSpace(text))
                specification &= new DirectSpecification<GoodsDispatchNoteItem>(c => c.ItemRegister.Description.Contains(text) || c.ItemRegister.Code.Contains(text));

            return specification;
        }
    }
}

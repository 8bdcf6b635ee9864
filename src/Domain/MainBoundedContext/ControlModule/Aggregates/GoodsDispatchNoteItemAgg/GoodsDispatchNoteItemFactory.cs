/*
 * Creates a GoodsDispatchNoteItem by calling GenerateNewIdentity and setting the given note, item
 * register and requisition item ids and the quantity as passed; the three navigation properties
 * stay unset.
 */
using System;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.GoodsDispatchNoteItemAgg
{
    public static class GoodsDispatchNoteItemFactory
    {
        public static GoodsDispatchNoteItem CreateGoodsDispatchNoteItem(Guid goodsDispatchNoteId, Guid itemRegisterId, Guid requisitionItemId, decimal quantity)
        {
            var goodsDispatchNoteItem = new GoodsDispatchNoteItem();

            goodsDispatchNoteItem.GenerateNewIdentity();

            goodsDispatchNoteItem.GoodsDispatchNoteId = goodsDispatchNoteId;

            goodsDispatchNoteItem.ItemRegisterId = itemRegisterId;

            goodsDispatchNoteItem.RequisitionItemId = requisitionItemId;

            goodsDispatchNoteItem.Quantity = quantity;

            return goodsDispatchNoteItem;
        }
    }
}

/*
 * Holds one dispatched line: the parent note, the item register entry and the requisition item it
 * links to, each by id and navigation, plus the quantity.
 */
using System;
using Domain.MainBoundedContext.ControlModule.Aggregates.GoodsDispatchNoteAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.ItemRegisterAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.RequisitionItemAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.GoodsDispatchNoteItemAgg
{
    public class GoodsDispatchNoteItem : Entity
    {
        public Guid GoodsDispatchNoteId { get; set; }

        public Guid ItemRegisterId { get; set; }

        public Guid RequisitionItemId { get; set; }

        /// <summary>
        /// Quantity is decimal, so fractional amounts such as 2.5 can be stored.
        /// </summary>
        public decimal Quantity { get; set; }

        public virtual GoodsDispatchNote GoodsDispatchNote { get; set; }

        public virtual ItemRegister ItemRegister { get; set; }

        public virtual RequisitionItem RequisitionItem { get; set; }
    }
}

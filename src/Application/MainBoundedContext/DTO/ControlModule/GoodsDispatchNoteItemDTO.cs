/*
 * Holds one line of a goods dispatch note, tying an item register entry and its type code to a
 * requisition line and its requisition, a quantity, and an asset id. AssetId is a non-nullable
 * Guid, so a line with no asset carries Guid.Empty.
 */
using System;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class GoodsDispatchNoteItemDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid GoodsDispatchNoteId { get; set; }

        public Guid ItemRegisterId { get; set; }

        public byte ItemRegisterItemType { get; set; }

        public string ItemRegisterDescription { get; set; }

        public Guid RequisitionItemId { get; set; }

        public Guid RequisitionItemRequisitionId { get; set; }

        public decimal Quantity { get; set; }

        public Guid AssetId { get; set; }

        public Guid? SourceDepartmentId { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}

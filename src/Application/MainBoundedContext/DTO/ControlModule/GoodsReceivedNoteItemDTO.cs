/*
 * Holds one received line. It carries values copied from its note (reference, supplier, branch,
 * location), from its item register entry and that entry's category account, and from the purchase
 * order line it matches, plus quantity, unit cost and total. TotalCost is stored, not derived from
 * Quantity and UnitCost, so whatever fills the object must set it.
 */
using System;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class GoodsReceivedNoteItemDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid GoodsReceivedNoteId { get; set; }

        public int GoodsReceivedNoteReferenceNumber { get; set; }

        public Guid GoodsReceivedNoteSupplierId { get; set; }

        public Guid GoodsReceivedNoteBranchId { get; set; }

        public Guid? GoodsReceivedNoteLocationId { get; set; }

        public Guid ItemRegisterId { get; set; }

        public string ItemRegisterDescription { get; set; }

        public byte ItemRegisterItemType { get; set; }

        /// <summary>
        /// Nullable, so it may be absent; ItemRegisterDTO.AssetTypeUsefulLife has the same shape.
        /// </summary>
        public int? ItemRegisterAssetTypeUsefulLife { get; set; }

        /// <summary>
        /// Non-nullable, so a missing account shows as Guid.Empty rather than null.
        /// </summary>
        public Guid ItemRegisterInventoryCategoryChartOfAccountId { get; set; }

        public Guid PurchaseOrderItemId { get; set; }

        public decimal Quantity { get; set; }

        public decimal UnitCost { get; set; }

        public decimal TotalCost { get; set; }

        public string Manufacturer { get; set; }

        public string Model { get; set; }

        public string SerialNumber { get; set; }

        public byte Status { get; set; }

        public bool IsPaid { get; set; }

        public int NavigationItemCode { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}

/*
 * Holds a full item register entry: its type and related ids, code and description, cost and
 * selling price, stock planning figures, pack and pallet sizes, weights, and a lock flag. Every
 * figure is stored as given; none is derived from another here.
 */
using System;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class ItemRegisterDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public ItemTypeEnum ItemType { get; set; }

        public Guid? AssetTypeId { get; set; }

        /// <summary>
        /// Nullable and not tied to AssetTypeId in this class, so it may be null even when
        /// AssetTypeId is set; check before use.
        /// </summary>
        public int? AssetTypeUsefulLife { get; set; }

        public Guid? InventoryCategoryId { get; set; }

        public Guid? InventoryPackageTypeId { get; set; }

        public Guid? InventoryUnitOfMeasureId { get; set; }

        public string Code { get; set; }

        public string Description { get; set; }

        public decimal EstimatedUnitCost { get; set; }

        public decimal SellingPrice { get; set; }

        public decimal ReorderPoint { get; set; }

        public decimal MaximumOrder { get; set; }

        public decimal UnitsPerPack { get; set; }

        public int PalletTI { get; set; }

        public int PalletHI { get; set; }

        public decimal UnitNetWeight { get; set; }

        public decimal UnitGrossWeight { get; set; }

        public int LeadDays { get; set; }

        public decimal EconomicOrder { get; set; }

        public decimal MonthlyDemand { get; set; }

        public string Remarks { get; set; }

        public bool IsLocked { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}

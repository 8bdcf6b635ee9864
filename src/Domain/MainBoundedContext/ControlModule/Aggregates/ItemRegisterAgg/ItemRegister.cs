/*
 * Describes a stock or asset item: its byte ItemType, optional links to an asset type, inventory
 * category, package type and unit of measure, costs and prices, reorder and order quantities,
 * weights, lead time and demand. Only AssetType and InventoryCategory have navigation properties;
 * the package type and unit of measure are held as ids alone.
 */
using System;
using Domain.MainBoundedContext.ControlModule.Aggregates.AssetTypeAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.InventoryCategoryAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.ItemRegisterAgg
{
    public class ItemRegister : Entity
    {
        public byte ItemType { get; set; }

        public Guid? AssetTypeId { get; set; }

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

        public Pallet Pallet { get; set; }

        public decimal UnitNetWeight { get; set; }

        public decimal UnitGrossWeight { get; set; }

        public int LeadDays { get; set; }

        public decimal EconomicOrder { get; set; }

        public decimal MonthlyDemand { get; set; }

        public string Remarks { get; set; }

        public virtual AssetType AssetType { get; set; }

        public virtual InventoryCategory InventoryCategory { get; set; }

        /// <summary>
        /// Can change only through Lock and UnLock, since the setter is private; a newly created
        /// item starts unlocked.
        /// </summary>
        public bool IsLocked { get; private set; }

        public void Lock()
        {
            IsLocked = true;
        }

        public void UnLock()
        {
            IsLocked = false;
        }
    }
}

/*
 * Creates an ItemRegister with a fresh identity from nineteen arguments, each assigned unchanged
 * to the same-named property, with itemType narrowed to byte. Nullable ids may be passed as null
 * to leave a link empty. IsLocked is not set, so a created item starts unlocked, and the AssetType
 * and InventoryCategory navigations stay null.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.ItemRegisterAgg
{
    public static class ItemRegisterFactory
    {
        public static ItemRegister CreateItemRegisterFactory(int itemType, Guid? assetTypeId, Guid? inventoryCategoryId, Guid? inventoryPackageTypeId, Guid? inventoryUnitOfMeasureId, string code, string description, decimal estimatedUnitCost, decimal sellingPrice, decimal reorderPoint, decimal maximumOrder, decimal unitsPerPack, Pallet pallet, decimal unitNetWeight, decimal unitGrossWeight, int leadDays, decimal economicOrder, decimal monthlyDemand, string remarks)
        {
            var itemRegister = new ItemRegister();

            itemRegister.GenerateNewIdentity();

            // In an unchecked context an itemType outside 0 to 255 wraps, for example 257 becomes
            // 1, and ItemRegisterFullText then compares against the wrapped value.
            itemRegister.ItemType = (byte)itemType;

            itemRegister.AssetTypeId = assetTypeId;

            itemRegister.InventoryCategoryId = inventoryCategoryId;

            itemRegister.InventoryPackageTypeId = inventoryPackageTypeId;

            itemRegister.InventoryUnitOfMeasureId = inventoryUnitOfMeasureId;

            // Stored as given; uniqueness is not checked here, though ItemRegisterWithCode looks
            // items up by exact Code.
            itemRegister.Code = code;

            itemRegister.Description = description;

            itemRegister.EstimatedUnitCost = estimatedUnitCost;

            itemRegister.SellingPrice = sellingPrice;

            itemRegister.ReorderPoint = reorderPoint;

            itemRegister.MaximumOrder = maximumOrder;

            itemRegister.UnitsPerPack = unitsPerPack;

            itemRegister.Pallet = pallet;

            itemRegister.UnitNetWeight = unitNetWeight;

            itemRegister.UnitGrossWeight = unitGrossWeight;

            itemRegister.LeadDays = leadDays;

            itemRegister.EconomicOrder = economicOrder;

            itemRegister.MonthlyDemand = monthlyDemand;

            itemRegister.Remarks = remarks;

            return itemRegister;
        }
    }
}

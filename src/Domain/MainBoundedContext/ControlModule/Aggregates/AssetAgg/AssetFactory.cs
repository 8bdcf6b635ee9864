/*
 * Creates an asset, generates its identity first, then copies each argument onto its property.
 * Department id and the disposal flag are not set here.
 */
using System;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.AssetAgg
{
    public static class AssetFactory
    {
        public static Asset CreateAsset(Guid? goodsReceivedNoteItemId, Guid? goodsDispatchNoteId, Guid itemRegisterId, Guid? supplierId, Guid branchId, string serialNumber, string manufacturer, string model, string tagNumber, decimal purchasePrice, decimal openingBookValue, int usefulLife, decimal residualValue, Guid? locationId, string remarks, int status)
        {
            var asset = new Asset();

            // The identity comes before any field is set, and nothing assigned below depends on
            // it.
            asset.GenerateNewIdentity();

            asset.GoodsReceivedNoteItemId = goodsReceivedNoteItemId;

            asset.GoodsDispatchNoteId = goodsDispatchNoteId;

            asset.ItemRegisterId = itemRegisterId;

            asset.SupplierId = supplierId;

            asset.BranchId = branchId;

            asset.SerialNumber = serialNumber;

            asset.Manufacturer = manufacturer;

            asset.Model = model;

            asset.TagNumber = tagNumber;

            asset.PurchasePrice = purchasePrice;

            asset.OpeningBookValue = openingBookValue;

            asset.UsefulLife = usefulLife;

            asset.ResidualValue = residualValue;

            asset.LocationId = locationId;

            asset.Remarks = remarks;

            // The int status is cast to byte without a range check. In the default unchecked
            // context, values outside 0 to 255 wrap, so 256 would be stored as 0.
            asset.Status = (byte)status;

            return asset;
        }
    }
}

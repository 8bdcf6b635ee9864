/*
 * Creates a DirectPurchaseItem in one call, calling GenerateNewIdentity before copying each
 * argument unchanged onto its property; values are copied as given, so zero or negative quantities
 * are stored unchanged.
 */
using System;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.DirectPurchaseItemAgg
{
    public static class DirectPurchaseItemFactory
    {
        public static DirectPurchaseItem CreateDirectPurchaseItem(Guid directPurchaseId, Guid itemRegisterId, Guid? locationId, decimal quantity, decimal unitCost, string manufacturer, string model, string serialNumber, string remarks)
        {
            var directPurchaseItem = new DirectPurchaseItem();

            directPurchaseItem.GenerateNewIdentity();

            directPurchaseItem.DirectPurchaseId = directPurchaseId;

            // The navigation properties DirectPurchase and ItemRegister stay unset; only their ids
            // are filled.
            directPurchaseItem.ItemRegisterId = itemRegisterId;

            directPurchaseItem.LocationId = locationId;

            directPurchaseItem.Quantity = quantity;

            directPurchaseItem.UnitCost = unitCost;

            directPurchaseItem.Manufacturer = manufacturer;

            directPurchaseItem.Model = model;

            directPurchaseItem.SerialNumber = serialNumber;

            directPurchaseItem.Remarks = remarks;

            return directPurchaseItem;
        }
    }
}

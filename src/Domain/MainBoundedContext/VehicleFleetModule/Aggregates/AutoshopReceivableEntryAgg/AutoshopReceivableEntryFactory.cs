/*
 * Creates a receivable line for a parent receivable and an inventory item, copying the given
 * quantity, price, descriptions and reference. It then gives the line a new identity.
 */
using System;

namespace Domain.MainBoundedContext.VehicleFleetModule.Aggregates.AutoshopReceivableEntryAgg
{
    public static class AutoshopReceivableEntryFactory
    {
        public static AutoshopReceivableEntry CreateAutoshopReceivableEntry(Guid autoshopReceivableId, Guid inventoryId, decimal quantity, decimal sellingPrice, string primaryDescription, string secondaryDescription, string reference)
        {
            // IsReversed is not set here, so every new line starts as not reversed. TotalPrice
            // follows from the quantity and price passed in.
            var autoshopReceivableEntry = new AutoshopReceivableEntry
            {
                AutoshopReceivableId = autoshopReceivableId,
                InventoryId = inventoryId,
                Quantity = quantity,
                SellingPrice = sellingPrice,
                PrimaryDescription = primaryDescription,
                SecondaryDescription = secondaryDescription,
                Reference = reference,
            };

            // This runs after all properties are assigned, so the line returned has already been
            // through GenerateNewIdentity.
            autoshopReceivableEntry.GenerateNewIdentity();

            return autoshopReceivableEntry;
        }
    }
}

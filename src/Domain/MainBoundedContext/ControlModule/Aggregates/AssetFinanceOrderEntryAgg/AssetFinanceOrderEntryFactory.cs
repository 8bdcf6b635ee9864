/*
 * Creates a finance order line, generates its identity, then copies the order id, description,
 * quantity and unit cost. No line total is computed or stored.
 */
using System;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.AssetFinanceOrderEntryAgg
{
    public static class AssetFinanceOrderEntryFactory
    {
        public static AssetFinanceOrderEntry CreateAssetFinanceOrderEntry(Guid assetFinanceOrderId, string description, decimal quantity, decimal unitCost)
        {
            var assetFinanceOrderEntry = new AssetFinanceOrderEntry();

            assetFinanceOrderEntry.GenerateNewIdentity();

            // The order id is not checked against any existing order here.
            assetFinanceOrderEntry.AssetFinanceOrderId = assetFinanceOrderId;

            assetFinanceOrderEntry.Description = description;

            assetFinanceOrderEntry.Quantity = quantity;

            assetFinanceOrderEntry.UnitCost = unitCost;

            return assetFinanceOrderEntry;
        }
    }
}

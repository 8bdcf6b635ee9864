/*
 * Selects all lines that belong to one finance order, matched by exact order id.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.AssetFinanceOrderEntryAgg
{
    public static class AssetFinanceOrderEntrySpecifications
    {
        public static Specification<AssetFinanceOrderEntry> AssetFinanceOrderEntryWithAssetFinanceOrderId(Guid assetFinanceOrderId)
        {
            return new DirectSpecification<AssetFinanceOrderEntry>(c => c.AssetFinanceOrderId == assetFinanceOrderId);
        }
    }
}

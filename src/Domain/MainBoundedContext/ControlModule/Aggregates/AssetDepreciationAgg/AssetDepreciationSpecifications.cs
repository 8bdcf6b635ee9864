/*
 * Selects depreciation entries by asset, or by creation-date range with an optional text search
 * over the asset's tag, serial number and item register description.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.AssetDepreciationAgg
{
    public static class AssetDepreciationSpecifications
    {
        public static Specification<AssetDepreciation> AssetDepreciationsByAssetId(Guid assetId)
        {
            return new DirectSpecification<AssetDepreciation>(c => c.AssetId == assetId);
        }

        public static Specification<AssetDepreciation> AssetDepreciationsWithDateRange(string text, DateTime startDate, DateTime endDate)
        {
            // Both bounds are inclusive, so an endDate at midnight excludes entries created later
            // that same day.
            Specification<AssetDepreciation> specification = new DirectSpecification<AssetDepreciation>(c => c.CreatedDate >= startDate && c.CreatedDate <= endDate);

            if (!string.IsNullOrWhiteSpace(text))
                specification &= new DirectSpecification<AssetDepreciation>(c => c.Asset.TagNumber.Contains(text) || c.Asset.SerialNumber.Contains(text) || c.Asset.ItemRegister.Description.Contains(text));

            return specification;
        }
    }
}

/*
 * Creates a depreciation entry for an asset by generating its identity and then copying the
 * supplied values. Reference stays at its default of zero.
 */
using System;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.AssetDepreciationAgg
{
    public static class AssetDepreciationFactory
    {
        public static AssetDepreciation CreateAssetDepreciation(Guid assetId, decimal beginningBookValue, decimal totalDepreciableCost, decimal depreciationRate, decimal depreciationExpenses, decimal accumulatedDepreciation, decimal endingBookValue)
        {
            // Nothing is computed here, so callers must supply figures that agree with each other;
            // ending and accumulated values are stored as given.
            var assetDepreciation = new AssetDepreciation();

            assetDepreciation.GenerateNewIdentity();

            assetDepreciation.AssetId = assetId;

            assetDepreciation.BeginningBookValue = beginningBookValue;

            assetDepreciation.TotalDepreciableCost = totalDepreciableCost;

            assetDepreciation.DepreciationRate = depreciationRate;

            assetDepreciation.DepreciationExpenses = depreciationExpenses;

            assetDepreciation.AccumulatedDepreciation = accumulatedDepreciation;

            assetDepreciation.EndingBookValue = endingBookValue;

            return assetDepreciation;
        }
    }
}

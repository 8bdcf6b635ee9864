/*
 * Builds query filters for asset movement history: by asset id, or by a creation date window
 * optionally joined with a text match on sender, recipient, remarks or asset tag number.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.AssetMovementHistoryAgg
{
    public static class AssetMovementHistorySpecifications
    {
        public static Specification<AssetMovementHistory> AssetMovementHistoryWithAssetId(Guid assetId)
        {
            return new DirectSpecification<AssetMovementHistory>(c => c.AssetId == assetId);
        }

        public static Specification<AssetMovementHistory> AssetMovementHistoryByFilterWithDateRange(string text, DateTime startDate, DateTime endDate)
        {
            // Both bounds are inclusive, so an endDate at midnight keeps records only up to that
            // instant.
            Specification<AssetMovementHistory> specification = new DirectSpecification<AssetMovementHistory>(c => c.CreatedDate >= startDate && c.CreatedDate <= endDate);

            // Null or whitespace text skips the text match and leaves the date window alone.
            if (!string.IsNullOrWhiteSpace(text))
                specification &= new DirectSpecification<AssetMovementHistory>(c => c.Sender.Contains(text) || c.Recipient.Contains(text) || c.Remarks.Contains(text) || c.Asset.TagNumber.Contains(text));

            return specification;
        }
    }
}

/*
 * Builds a new AssetMovementHistory in one call: it calls GenerateNewIdentity, then copies every
 * argument onto the matching property, narrowing type from int to byte on the way.
 */
using System;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.AssetMovementHistoryAgg
{
    public static class AssetMovementHistoryFactory
    {
        public static AssetMovementHistory CreateAssetMovementHistory(Guid assetId, Guid? sourceDepartmentId, Guid? destinationDepartmentId, Guid? sourceLocationId, Guid? destinationLocationId, string sender, string recipient, string remarks, int type)
        {
            var assetMovementHistory = new AssetMovementHistory();

            assetMovementHistory.GenerateNewIdentity();

            assetMovementHistory.AssetId = assetId;

            assetMovementHistory.SourceDepartmentId = sourceDepartmentId;

            assetMovementHistory.DestinationDepartmentId = destinationDepartmentId;

            assetMovementHistory.SourceLocationId = sourceLocationId;

            assetMovementHistory.DestinationLocationId = destinationLocationId;

            assetMovementHistory.Sender = sender;

            assetMovementHistory.Recipient = recipient;

            assetMovementHistory.Remarks = remarks;

            // In an unchecked context the cast keeps only the low eight bits, so a type of 257 is
            // stored as 1 and -1 as 255.
            assetMovementHistory.Type = (byte)type;

            return assetMovementHistory;
        }
    }
}

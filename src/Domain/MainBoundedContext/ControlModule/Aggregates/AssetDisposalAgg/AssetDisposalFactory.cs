/*
 * Creates a disposal record for an asset, generates its identity, then sets the request fields.
 * The audit and authorization fields remain null.
 */
using System;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.AssetDisposalAgg
{
    public static class AssetDisposalFactory
    {
        public static AssetDisposal CreateAssetDisposal(Guid assetId, Guid branchId, string reason, byte condition, byte recordStatus, decimal disposalPrice)
        {
            var assetDisposal = new AssetDisposal();

            assetDisposal.GenerateNewIdentity();

            assetDisposal.AssetId = assetId;

            assetDisposal.BranchId = branchId;

            assetDisposal.Reason = reason;

            // Condition and record status arrive as bytes, so callers must convert any enum values
            // before calling.
            assetDisposal.Condition = condition;

            assetDisposal.RecordStatus = recordStatus;

            assetDisposal.DisposalPrice = disposalPrice;

            return assetDisposal;
        }
    }
}

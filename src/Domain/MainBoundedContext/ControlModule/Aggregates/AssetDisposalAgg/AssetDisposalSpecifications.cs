/*
 * Selects disposals that have a given record status and were created within an inclusive date
 * range. The result can be narrowed by text found in the reason or in the asset's tag or serial
 * number.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.AssetDisposalAgg
{
    public static class AssetDisposalSpecifications
    {
        public static Specification<AssetDisposal> AssetDisposalsByRecordStatusWithDateRange(int recordStatus, string text, DateTime startDate, DateTime endDate)
        {
            Specification<AssetDisposal> specification = new DirectSpecification<AssetDisposal>(c => c.RecordStatus == recordStatus && c.CreatedDate >= startDate && c.CreatedDate <= endDate);

            // Text is used as given, without trimming, so surrounding spaces become part of the
            // search.
            if (!string.IsNullOrWhiteSpace(text))
                specification &= new DirectSpecification<AssetDisposal>(c => c.Reason.Contains(text) || c.Asset.TagNumber.Contains(text) || c.Asset.SerialNumber.Contains(text));

            return specification;
        }
    }
}

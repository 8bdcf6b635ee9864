/*
 * Builds asset query predicates: match-all, free-text search, assets flagged for disposal but not
 * yet disposed, and lookups by item register, dispatch note or a disposed status the caller passes
 * in. Search text is neither trimmed nor lowercased.
 */
using System;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.AssetAgg
{
    public static class AssetSpecifications
    {
        public static Specification<Asset> DefaultSpec()
        {
            return new TrueSpecification<Asset>();
        }

        public static Specification<Asset> AssetFullText(string text)
        {
            // Blank text returns a match-all specification directly instead of calling
            // DefaultSpec; the result is the same.
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<Asset>();

            return new DirectSpecification<Asset>(c => c.TagNumber.Contains(text) || c.SerialNumber.Contains(text) || c.Manufacturer.Contains(text) || c.Model.Contains(text) || c.Remarks.Contains(text) || c.ItemRegister.Description.Contains(text));
        }

        public static Specification<Asset> AssetForDisposal(string text)
        {
            // An asset must be flagged and not in the Disposed status. When text is given, it is
            // ANDed on using the same fields as AssetFullText.
            Specification<Asset> specification = new DirectSpecification<Asset>(c => c.IsFlaggedForDisposal && c.Status != (byte)AssetStatus.Disposed);

            if (!string.IsNullOrWhiteSpace(text))
                specification &= new DirectSpecification<Asset>(c => c.TagNumber.Contains(text) || c.SerialNumber.Contains(text) || c.Manufacturer.Contains(text) || c.Model.Contains(text) || c.Remarks.Contains(text) || c.ItemRegister.Description.Contains(text));

            return specification;
        }

        public static Specification<Asset> AssetWithItemRegisterId(Guid itemRegisterId)
        {
            return new DirectSpecification<Asset>(c => c.ItemRegisterId == itemRegisterId);
        }

        public static Specification<Asset> AssetWithGoodsDispatchNoteId(Guid goodsDispatchNoteId)
        {
            return new DirectSpecification<Asset>(c => c.GoodsDispatchNoteId == goodsDispatchNoteId);
        }

        /// <summary>
        /// The caller supplies the disposed status, whereas AssetForDisposal uses
        /// AssetStatus.Disposed.
        /// </summary>
        public static Specification<Asset> AssetNotDisposed(int disposedStatus)
        {
            return new DirectSpecification<Asset>(c => c.Status != disposedStatus);
        }
    }
}

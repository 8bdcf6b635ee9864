/*
 * Selects finance orders either by an inclusive creation-date range or by supplier. Either way,
 * the result can be narrowed by text found in the description or document reference number.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.AssetFinanceOrderAgg
{
    public static class AssetFinanceOrderSpecifications
    {
        public static Specification<AssetFinanceOrder> AssetFinanceOrderFullText(DateTime startDate, DateTime endDate, string text)
        {
            // With an end value at midnight of the last day, orders created later that day fall
            // outside the range, because the full timestamp is compared.
            Specification<AssetFinanceOrder> specification = new DirectSpecification<AssetFinanceOrder>(c => c.CreatedDate >= startDate && c.CreatedDate <= endDate);

            if (!string.IsNullOrWhiteSpace(text))
                specification &= new DirectSpecification<AssetFinanceOrder>(c => c.Description.Contains(text) || c.DocumentReferenceNumber.Contains(text));

            return specification;
        }

        public static Specification<AssetFinanceOrder> AssetFinanceOrderWithSupplierId(Guid supplierId, string text)
        {
            Specification<AssetFinanceOrder> specification = new DirectSpecification<AssetFinanceOrder>(c => c.SupplierId == supplierId);

            // The supplier condition always applies; blank text returns that condition alone.
            if (!string.IsNullOrWhiteSpace(text))
                specification &= new DirectSpecification<AssetFinanceOrder>(c => c.Description.Contains(text) || c.DocumentReferenceNumber.Contains(text));

            return specification;
        }
    }
}

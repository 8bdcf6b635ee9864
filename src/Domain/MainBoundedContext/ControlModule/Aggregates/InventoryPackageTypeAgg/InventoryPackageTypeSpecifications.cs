/*
 * Builds filters for inventory package types: match-all, and a text match on description or
 * remarks.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.InventoryPackageTypeAgg
{
    public static class InventoryPackageTypeSpecifications
    {
        public static Specification<InventoryPackageType> DefaultSpec()
        {
            return new TrueSpecification<InventoryPackageType>();
        }

        public static Specification<InventoryPackageType> InventoryPackageTypeFullText(string text)
        {
            // Null or whitespace text falls back to match-all rather than matching nothing, so "
            // " returns every type.
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<InventoryPackageType>();

            return new DirectSpecification<InventoryPackageType>(c => c.Description.Contains(text) || c.Remarks.Contains(text));
        }
    }
}

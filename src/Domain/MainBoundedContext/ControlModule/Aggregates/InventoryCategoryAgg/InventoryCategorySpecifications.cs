/*
 * Builds filters for inventory categories: match-all, top-level categories only, and a text match
 * on description or remarks that falls back to match-all for null or whitespace text.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.InventoryCategoryAgg
{
    public static class InventoryCategorySpecifications
    {
        public static Specification<InventoryCategory> DefaultSpec()
        {
            return new TrueSpecification<InventoryCategory>();
        }

        public static Specification<InventoryCategory> ParentInventoryCategories()
        {
            // Selects categories with no parent; their descendants are reached through Children.
            return new DirectSpecification<InventoryCategory>(c => c.ParentId == null);
        }

        public static Specification<InventoryCategory> InventoryCategoryFullText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<InventoryCategory>();

            return new DirectSpecification<InventoryCategory>(c => c.Description.Contains(text) || c.Remarks.Contains(text));
        }
    }
}

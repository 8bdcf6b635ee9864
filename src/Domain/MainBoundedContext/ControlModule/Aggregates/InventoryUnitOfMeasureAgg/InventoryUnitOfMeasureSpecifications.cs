/*
 * Supplies query specifications for InventoryUnitOfMeasure: DefaultSpec returns the
 * TrueSpecification, and the full-text search matches units whose Description contains the text.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.InventoryUnitOfMeasureAgg
{
    public static class InventoryUnitOfMeasureSpecifications
    {
        public static Specification<InventoryUnitOfMeasure> DefaultSpec()
        {
            return new TrueSpecification<InventoryUnitOfMeasure>();
        }

        public static Specification<InventoryUnitOfMeasure> InventoryUnitOfMeasureFullText(string text)
        {
            // Null, empty or whitespace-only text such as "  " returns the TrueSpecification
            // instead of a Description filter.
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<InventoryUnitOfMeasure>();

            return new DirectSpecification<InventoryUnitOfMeasure>(c => c.Description.Contains(text));
        }
    }
}

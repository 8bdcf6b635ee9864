/*
 * Builds predicates for supply category listings: one with no conditions and one matching the
 * description.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.SupplyCategoryAgg
{
    public static class SupplyCategorySpecifications
    {
        public static Specification<SupplyCategory> DefaultSpec()
        {
            return new TrueSpecification<SupplyCategory>();
        }

        public static Specification<SupplyCategory> SupplyCategoryFullText(string text)
        {
            // Blank or whitespace text returns the TrueSpecification, so no Description test is
            // built.
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<SupplyCategory>();

            return new DirectSpecification<SupplyCategory>(c => c.Description.Contains(text));
        }
    }
}

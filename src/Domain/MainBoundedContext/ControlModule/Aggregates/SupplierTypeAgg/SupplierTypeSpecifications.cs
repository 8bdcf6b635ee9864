/*
 * Builds predicates for supplier type listings: one with no conditions and one matching the
 * description.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.SupplierTypeAgg
{
    public static class SupplierTypeSpecifications
    {
        public static Specification<SupplierType> DefaultSpec()
        {
            return new TrueSpecification<SupplierType>();
        }

        public static Specification<SupplierType> SupplierTypeFullText(string text)
        {
            // Blank or whitespace text returns the TrueSpecification, so no Description test is
            // built.
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<SupplierType>();

            return new DirectSpecification<SupplierType>(c => c.Description.Contains(text));
        }
    }
}

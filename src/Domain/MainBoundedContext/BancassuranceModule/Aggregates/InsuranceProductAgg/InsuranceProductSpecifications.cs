/*
 * Provides a match-all default and a case-insensitive search over a product's description and its
 * insurance type's description. Blank text returns the default.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsuranceProductAgg
{
    public static class InsuranceProductSpecifications
    {
        public static Specification<InsuranceProduct> DefaultSpec()
        {
            return new TrueSpecification<InsuranceProduct>();
        }

        public static Specification<InsuranceProduct> FullText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            text = text.Trim().ToLower();

            // The search reaches the type's description through the InsuranceType navigation
            // property.
            return new DirectSpecification<InsuranceProduct>(p => p.Description.ToLower().Contains(text) || p.InsuranceType.Description.ToLower().Contains(text));
        }
    }
}

/*
 * Provides a match-all default and a case-insensitive description search for insurance types.
 * Blank or whitespace text returns the default, so every type matches.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsuranceTypeAgg
{
    public static class InsuranceTypeSpecifications
    {
        public static Specification<InsuranceType> DefaultSpec()
        {
            return new TrueSpecification<InsuranceType>();
        }

        public static Specification<InsuranceType> FullText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            text = text.Trim().ToLower();

            return new DirectSpecification<InsuranceType>(t => t.Description.ToLower().Contains(text));
        }
    }
}

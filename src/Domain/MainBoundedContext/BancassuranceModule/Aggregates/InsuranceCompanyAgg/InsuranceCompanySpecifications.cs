/*
 * Provides a match-all default and a case-insensitive description search for insurance companies.
 * Blank or whitespace search text falls back to the default, so every company is returned.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsuranceCompanyAgg
{
    public static class InsuranceCompanySpecifications
    {
        public static Specification<InsuranceCompany> DefaultSpec()
        {
            return new TrueSpecification<InsuranceCompany>();
        }

        public static Specification<InsuranceCompany> FullText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            text = text.Trim().ToLower();

            return new DirectSpecification<InsuranceCompany>(c => c.Description.ToLower().Contains(text));
        }
    }
}

/*
 * Supplies query predicates for insurance policies: a match-all default, a search driven by a
 * filter code, and a selection of recent policies awaiting third-party notification. Blank text
 * returns the default.
 */
using System;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsurancePolicyAgg
{
    public static class InsurancePolicySpecifications
    {
        public static Specification<InsurancePolicy> DefaultSpec()
        {
            return new TrueSpecification<InsurancePolicy>();
        }

        public static Specification<InsurancePolicy> FullText(string text, int insurancePolicyFilter)
        {
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            // Trims and lowercases the search term once; each branch lowercases its column, so
            // matching ignores case.
            text = text.Trim().ToLower();

            // Unlisted filter codes reach default, which also searches ProductCode. No
            // single-field case covers ProductCode, so product-code searches only work through
            // default.
            switch ((InsurancePolicyFilter)insurancePolicyFilter)
            {
                case InsurancePolicyFilter.ThirdPartyReference:
                    return new DirectSpecification<InsurancePolicy>(p => p.ThirdPartyReference.ToLower().Contains(text));
                case InsurancePolicyFilter.PolicyNumber:
                    return new DirectSpecification<InsurancePolicy>(p => p.PolicyNumber.ToLower().Contains(text));
                case InsurancePolicyFilter.ProductName:
                    return new DirectSpecification<InsurancePolicy>(p => p.ProductName.ToLower().Contains(text));
                default:
                    return new DirectSpecification<InsurancePolicy>(p => p.ThirdPartyReference.ToLower().Contains(text)
                        || p.PolicyNumber.ToLower().Contains(text) || p.ProductName.ToLower().Contains(text) || p.ProductCode.ToLower().Contains(text));
            }
        }

        public static Specification<InsurancePolicy> ThirdPartyNotifiableQueries(int daysCap)
        {
            // The cutoff is local time minus daysCap days, fixed when the specification is built.
            // A daysCap of 0 keeps only policies created since that moment.
            var earliest = DateTime.Now.AddDays(-daysCap);

            return new DirectSpecification<InsurancePolicy>(p => !p.IsThirdPartyNotified && p.CreatedDate >= earliest);
        }
    }
}

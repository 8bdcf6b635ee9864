/*
 * Specifications for finding insurance claims: a match-all default, a case-insensitive text search
 * whose columns depend on a filter code, and a selector for claims not yet reported to the third
 * party within a day window.
 */
using System;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsuranceClaimAgg
{
    public static class InsuranceClaimSpecifications
    {
        public static Specification<InsuranceClaim> DefaultSpec()
        {
            return new TrueSpecification<InsuranceClaim>();
        }

        public static Specification<InsuranceClaim> FullText(string text, int insuranceClaimFilter)
        {
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            // Trimming and lowering the search text, and lowering each column inside the lambda,
            // makes matching case-insensitive: "  Pend " becomes "pend" and matches a Status of
            // "PENDING".
            text = text.Trim().ToLower();

            switch ((InsuranceClaimFilter)insuranceClaimFilter)
            {
                case InsuranceClaimFilter.ThirdPartyReference:
                    return new DirectSpecification<InsuranceClaim>(c => c.ThirdPartyReference.ToLower().Contains(text));
                case InsuranceClaimFilter.Status:
                    return new DirectSpecification<InsuranceClaim>(c => c.Status.ToLower().Contains(text));
                case InsuranceClaimFilter.EditorFullName:
                    return new DirectSpecification<InsuranceClaim>(c => c.EditorFullName.ToLower().Contains(text));
                // Any filter value outside the three named cases, including an undefined int,
                // searches reference, status, feedback and editor name together.
                default:
                    return new DirectSpecification<InsuranceClaim>(c => c.ThirdPartyReference.ToLower().Contains(text)
                        || c.Status.ToLower().Contains(text) || c.Feedback.ToLower().Contains(text) || c.EditorFullName.ToLower().Contains(text));
            }
        }

        public static Specification<InsuranceClaim> ThirdPartyNotifiableQueries(int daysCap)
        {
            // Fixed when the specification is built, so claims created at or after that moment
            // qualify.
            var earliest = DateTime.Now.AddDays(-daysCap);

            return new DirectSpecification<InsuranceClaim>(c => !c.IsThirdPartyNotified && c.CreatedDate >= earliest);
        }
    }
}

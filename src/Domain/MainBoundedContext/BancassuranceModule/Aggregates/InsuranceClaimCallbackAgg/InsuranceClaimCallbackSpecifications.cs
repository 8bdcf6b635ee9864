/*
 * Specifications for finding claim callbacks: match-all, and a case-insensitive text search over
 * the callback's own reference, its client's reference or both, as picked by a filter code. A
 * third selects callbacks not yet reported to the third party within a day window.
 */
using System;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsuranceClaimCallbackAgg
{
    public static class InsuranceClaimCallbackSpecifications
    {
        public static Specification<InsuranceClaimCallback> DefaultSpec()
        {
            return new TrueSpecification<InsuranceClaimCallback>();
        }

        public static Specification<InsuranceClaimCallback> FullText(string text, int insuranceClaimCallbackFilter)
        {
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            // The search text is trimmed and lowered once, and columns are lowered inside the
            // expression, so " AB12 " matches a reference "xab12y".
            text = text.Trim().ToLower();

            switch ((InsuranceClaimCallbackFilter)insuranceClaimCallbackFilter)
            {
                case InsuranceClaimCallbackFilter.ThirdPartyReference:
                    return new DirectSpecification<InsuranceClaimCallback>(c => c.ThirdPartyReference.ToLower().Contains(text));
                case InsuranceClaimCallbackFilter.InsuranceClientThirdPartyReference:
                    // Reaches through the InsuranceClient navigation, so this case searches the
                    // client's reference rather than the callback's own.
                    return new DirectSpecification<InsuranceClaimCallback>(c => c.InsuranceClient.ThirdPartyReference.ToLower().Contains(text));
                // Undefined filter values search both references.
                default:
                    return new DirectSpecification<InsuranceClaimCallback>(c => c.ThirdPartyReference.ToLower().Contains(text)
                        || c.InsuranceClient.ThirdPartyReference.ToLower().Contains(text));
            }
        }

        public static Specification<InsuranceClaimCallback> ThirdPartyNotifiableQueries(int daysCap)
        {
            var earliest = DateTime.Now.AddDays(-daysCap);

            return new DirectSpecification<InsuranceClaimCallback>(c => !c.IsThirdPartyNotified && c.CreatedDate >= earliest);
        }
    }
}

/*
 * Supplies query predicates for insurance payments: a match-all default, a search narrowed by a
 * filter code, and a selection of recent payments awaiting third-party notification. Blank search
 * text returns the default, so every payment matches.
 */
using System;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsurancePaymentAgg
{
    public static class InsurancePaymentSpecifications
    {
        public static Specification<InsurancePayment> DefaultSpec()
        {
            return new TrueSpecification<InsurancePayment>();
        }

        public static Specification<InsurancePayment> FullText(string text, int insurancePaymentFilter)
        {
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            // Trims and lowercases the term so each branch can lowercase its column and compare
            // with Contains; for example, " MP12 " matches the reference "xmp123".
            text = text.Trim().ToLower();

            // A filter code other than the three named values reaches default, which ORs all three
            // fields.
            switch ((InsurancePaymentFilter)insurancePaymentFilter)
            {
                case InsurancePaymentFilter.ThirdPartyReference:
                    return new DirectSpecification<InsurancePayment>(p => p.ThirdPartyReference.ToLower().Contains(text));
                case InsurancePaymentFilter.MNOReference:
                    return new DirectSpecification<InsurancePayment>(p => p.MNOReference.ToLower().Contains(text));
                case InsurancePaymentFilter.Channel:
                    return new DirectSpecification<InsurancePayment>(p => p.Channel.ToLower().Contains(text));
                default:
                    return new DirectSpecification<InsurancePayment>(p => p.ThirdPartyReference.ToLower().Contains(text)
                        || p.MNOReference.ToLower().Contains(text) || p.Channel.ToLower().Contains(text));
            }
        }

        public static Specification<InsurancePayment> ThirdPartyNotifiableQueries(int daysCap)
        {
            // With daysCap 3, the cutoff is three days before now in local time, fixed when the
            // specification is built.
            var earliest = DateTime.Now.AddDays(-daysCap);

            return new DirectSpecification<InsurancePayment>(p => !p.IsThirdPartyNotified && p.CreatedDate >= earliest);
        }
    }
}

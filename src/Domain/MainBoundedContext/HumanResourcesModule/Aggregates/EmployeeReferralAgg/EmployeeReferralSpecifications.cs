/*
 * Builds filters over employee referrals: a match-all default, a filter by employee, and a
 * free-text search whose fields depend on a CustomerFilter value. The search falls back to
 * match-all when the text is blank.
 */
using System;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeReferralAgg
{
    public static class EmployeeReferralSpecifications
    {
        public static Specification<EmployeeReferral> DefaultSpec()
        {
            return new TrueSpecification<EmployeeReferral>();
        }

        public static Specification<EmployeeReferral> EmployeeReferralWithEmployeeId(Guid employeeId)
        {
            return new DirectSpecification<EmployeeReferral>(x => x.EmployeeId == employeeId);
        }

        /// <summary>
        /// Matches the text in the referred customer's name, mobile line or both, as the filter (a CustomerFilter) says.
        /// </summary>
        public static Specification<EmployeeReferral> EmployeeReferralFullText(string text, int customerFilter)
        {
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            // Normalizing first lets every branch below share the same lowered text; for example "
            // ABC " becomes "abc".
            text = text.Trim().ToLower();

            var nameSpec = new DirectSpecification<EmployeeReferral>(x => x.Customer.Individual.FirstName.ToLower().Contains(text) || x.Customer.Individual.LastName.ToLower().Contains(text));
            var mobileLineSpec = new DirectSpecification<EmployeeReferral>(x => x.Customer.Address.MobileLine.Contains(text));

            // The int is cast to CustomerFilter as is, so a number matching no named case takes
            // the default branch.
            switch ((CustomerFilter)customerFilter)
            {
                case CustomerFilter.Name:
                    return nameSpec;
                case CustomerFilter.MobileLine:
                    return mobileLineSpec;
                default:
                    // Any value other than Name or MobileLine ORs the name, mobile line and
                    // remarks conditions together, which makes the default search the broadest.
                    return nameSpec | mobileLineSpec | new DirectSpecification<EmployeeReferral>(x => x.Remarks.ToLower().Contains(text));
            }
        }
    }
}

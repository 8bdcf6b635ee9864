/*
 * Filters external agencies: DefaultSpec matches all, the branch filter needs both the branch id
 * and the agency type to match, and the full-text search looks for the trimmed, lowercased text in
 * the lowercased description.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.ExternalAgencyAgg
{
    public static class ExternalAgencySpecifications
    {
        public static Specification<ExternalAgency> DefaultSpec()
        {
            return new TrueSpecification<ExternalAgency>();
        }

        public static Specification<ExternalAgency> ExternalAgencyWithBranchId(Guid branchId, int agencyType)
        {
            return new DirectSpecification<ExternalAgency>(a => a.BranchId == branchId && a.AgencyType == agencyType);
        }

        public static Specification<ExternalAgency> ExternalAgencyFullText(string text)
        {
            // Null or whitespace text returns the match-all spec instead of a filter.
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            text = text.Trim().ToLower();

            return new DirectSpecification<ExternalAgency>(a => a.Description.ToLower().Contains(text));
        }
    }
}

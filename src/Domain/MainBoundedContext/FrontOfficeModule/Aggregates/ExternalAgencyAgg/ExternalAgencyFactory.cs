/*
 * Creates an external agency from branch, account, description and agency type and calls
 * GenerateNewIdentity; Code is not set here and stays 0, and the agency starts unlocked.
 */
using System;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.ExternalAgencyAgg
{
    public static class ExternalAgencyFactory
    {
        public static ExternalAgency CreateExternalAgency(Guid branchId, Guid chartOfAccountId, string description, int agencyType)
        {
            var externalAgency = new ExternalAgency
            {
                BranchId = branchId,
                ChartOfAccountId = chartOfAccountId,
                Description = description,
                AgencyType = agencyType
            };

            externalAgency.GenerateNewIdentity();

            return externalAgency;
        }
    }
}

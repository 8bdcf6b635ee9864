/*
 * Creates a treasury management request from branch, posting period, treasury trail, denomination,
 * descriptions, reference and variance, then generates its identity. Status and the authorization
 * and posting fields are left at their defaults.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.TreasuryManagementRequestAgg
{
    public static class TreasuryManagementRequestFactory
    {
        public static TreasuryManagementRequest CreateTreasuryManagementRequest(Guid branchId, Guid postingPeriodId, TreasuryTrail treasuryTrail, Denomination denomination,
            string primaryDescription, string secondaryDescription, string reference, decimal variance)
        {
            var treasuryManagementRequest = new TreasuryManagementRequest
            {
                BranchId = branchId,
                PostingPeriodId = postingPeriodId,
                TreasuryTrail = treasuryTrail,
                Denomination = denomination,
                PrimaryDescription = primaryDescription,
                SecondaryDescription = secondaryDescription,
                Reference = reference,
                Variance = variance
            };

            // The identity is generated only after all eight arguments have been copied onto the
            // request.
            treasuryManagementRequest.GenerateNewIdentity();

            return treasuryManagementRequest;
        }
    }
}

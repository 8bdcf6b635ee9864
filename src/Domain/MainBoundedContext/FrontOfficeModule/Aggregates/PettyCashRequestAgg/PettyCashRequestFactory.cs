/*
 * Creates a petty cash request from branch, account, amount, descriptions and reference and calls
 * GenerateNewIdentity; status, voucher number and the authorization and payment fields keep their
 * defaults, so Status starts at 0.
 */
using System;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.PettyCashRequestAgg
{
    public static class PettyCashRequestFactory
    {
        public static PettyCashRequest CreatePettyCashRequest(Guid branchId, Guid chartOfAccountId, decimal amount, string primaryDescription, string secondaryDescription, string reference)
        {
            var pettyCashRequest = new PettyCashRequest
            {
                BranchId = branchId,
                ChartOfAccountId = chartOfAccountId,
                Amount = amount,
                PrimaryDescription = primaryDescription,
                SecondaryDescription = secondaryDescription,
                Reference = reference
            };

            pettyCashRequest.GenerateNewIdentity();

            return pettyCashRequest;
        }
    }
}

/*
 * Creates a petty cashier from branch, account and description and calls GenerateNewIdentity; Code
 * is not set and stays 0, and the cashier starts unlocked.
 */
using System;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.PettyCashierAgg
{
    public static class PettyCashierFactory
    {
        public static PettyCashier CreatePettyCashier(Guid branchId, Guid chartOfAccountId, string description)
        {
            var pettyCashier = new PettyCashier
            {
                BranchId = branchId,
                ChartOfAccountId = chartOfAccountId,
                Description = description
            };

            pettyCashier.GenerateNewIdentity();

            return pettyCashier;
        }
    }
}

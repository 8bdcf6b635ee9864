/*
 * Creates a fiscal count from branch, posting period, account, descriptions, reference,
 * transaction code and the TreasuryTrail and Denomination objects, assigned as given, then calls
 * GenerateNewIdentity before returning. Status is not set, so every new count starts with status
 * 0, and a caller needing another status sets it afterwards.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.FiscalCountAgg
{
    public static class FiscalCountFactory
    {
        public static FiscalCount CreateFiscalCount(Guid branchId, Guid postingPeriodId, Guid chartOfAccountId, string primaryDescription, string secondaryDescription,
            string reference, TreasuryTrail treasuryTrail, Denomination denomination, int transactionCode)
        {
            var fiscalCount = new FiscalCount
            {
                BranchId = branchId,
                PostingPeriodId = postingPeriodId,
                ChartOfAccountId = chartOfAccountId,
                PrimaryDescription = primaryDescription,
                SecondaryDescription = secondaryDescription,
                Reference = reference,
                TreasuryTrail = treasuryTrail,
                Denomination = denomination,
                TransactionCode = transactionCode
            };

            fiscalCount.GenerateNewIdentity();

            return fiscalCount;
        }
    }
}

/*
 * Creates a general ledger from branch, period, total and remarks, then generates its identity;
 * LedgerNumber and Status stay 0, and the audit and authorization fields stay unset.
 */
using System;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.GeneralLedgerAgg
{
    public static class GeneralLedgerFactory
    {
        public static GeneralLedger CreateGeneralLedger(Guid branchId, Guid postingPeriodId, decimal totalValue, string remarks)
        {
            var generalLedger = new GeneralLedger
            {
                BranchId = branchId,
                PostingPeriodId = postingPeriodId,
                TotalValue = totalValue,
                Remarks = remarks
            };

            generalLedger.GenerateNewIdentity();

            return generalLedger;
        }
    }
}

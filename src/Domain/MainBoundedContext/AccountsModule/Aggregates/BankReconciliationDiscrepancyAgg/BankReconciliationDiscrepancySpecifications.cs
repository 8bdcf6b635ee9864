/*
 * Builds query specifications that select the discrepancies of one reconciliation period: either
 * all of them, or only those whose Status is the Unreconciled value of
 * BankReconciliationDiscrepancyStatus.
 */
using System;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.BankReconciliationDiscrepancyAgg
{
    public static class BankReconciliationDiscrepancySpecifications
    {
        public static Specification<BankReconciliationDiscrepancy> BankReconciliationDiscrepancyWithBankReconciliationPeriodId(Guid bankReconciliationPeriodId)
        {
            return new DirectSpecification<BankReconciliationDiscrepancy>(d => d.BankReconciliationPeriodId == bankReconciliationPeriodId);
        }

        public static Specification<BankReconciliationDiscrepancy> UnreconciledBankReconciliationDiscrepancyWithBankReconciliationPeriodId(Guid bankReconciliationPeriodId)
        {
            // The enum is cast to byte so it is compared with the stored byte column;
            // discrepancies with any other status are left out.
            return new DirectSpecification<BankReconciliationDiscrepancy>(d => d.BankReconciliationPeriodId == bankReconciliationPeriodId && d.Status == (byte)BankReconciliationDiscrepancyStatus.Unreconciled);
        }
    }
}

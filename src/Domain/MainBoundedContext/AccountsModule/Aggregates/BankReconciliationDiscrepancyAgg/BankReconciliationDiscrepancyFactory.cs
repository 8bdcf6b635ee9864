/*
 * Creates a new discrepancy for a bank reconciliation period from the given adjustment type,
 * amount, value date and remarks, stamps its creation time and generates its identity before
 * returning it.
 */
using System;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.BankReconciliationDiscrepancyAgg
{
    public static class BankReconciliationDiscrepancyFactory
    {
        /// <summary>
        /// Discrepancies may be written by bulk copy, bypassing the repository, so the factory stamps the creation time.
        /// </summary>
        public static BankReconciliationDiscrepancy CreateBankReconciliationDiscrepancy(Guid bankReconciliationPeriodId, int adjustmentType, decimal amount, DateTime valueDate, string remarks)
        {
            // CreatedDate uses DateTime.Now, the local clock, not UTC.
            var bankReconciliationDiscrepancy = new BankReconciliationDiscrepancy
            {
                BankReconciliationPeriodId = bankReconciliationPeriodId,
                AdjustmentType = adjustmentType,
                Amount = amount,
                ValueDate = valueDate,
                Remarks = remarks,
                CreatedDate = DateTime.Now
            };

            bankReconciliationDiscrepancy.GenerateNewIdentity();

            return bankReconciliationDiscrepancy;
        }
    }
}

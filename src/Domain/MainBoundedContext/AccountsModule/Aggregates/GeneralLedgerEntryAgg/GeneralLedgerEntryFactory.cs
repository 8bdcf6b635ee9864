/*
 * Creates a general ledger entry from its ledger, branch, account and contra account, optional
 * customer account and cost center pairs, descriptions, reference, amount and value date, then
 * generates its identity. Status and ExceptionMessage are not set, so a new entry starts with
 * Status 0 and no message.
 */
using System;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.GeneralLedgerEntryAgg
{
    public static class GeneralLedgerEntryFactory
    {
        /// <summary>
        /// Entries may be written by bulk copy, bypassing the repository, so the factory stamps the creation time.
        /// </summary>
        public static GeneralLedgerEntry CreateGeneralLedgerEntry(Guid generalLedgerId, Guid branchId, Guid chartOfAccountId, Guid contraChartOfAccountId, Guid? customerAccountId, Guid? contraCustomerAccountId, Guid? costCenterId, Guid? contraCostCenterId, string primaryDescription, string secondaryDescription, string reference, decimal amount, DateTime valueDate)
        {
            // CreatedDate reads the local clock, so entries built one after another get slightly
            // different timestamps, and QueableGeneralLedgerEntries compares them against a
            // local-time cutoff.
            var generalLedgerEntry = new GeneralLedgerEntry
            {
                GeneralLedgerId = generalLedgerId,
                BranchId = branchId,
                ChartOfAccountId = chartOfAccountId,
                ContraChartOfAccountId = contraChartOfAccountId,
                CustomerAccountId = customerAccountId,
                ContraCustomerAccountId = contraCustomerAccountId,
                CostCenterId = costCenterId,
                ContraCostCenterId = contraCostCenterId,
                PrimaryDescription = primaryDescription,
                SecondaryDescription = secondaryDescription,
                Reference = reference,
                Amount = amount,
                ValueDate = valueDate,
                CreatedDate = DateTime.Now
            };

            generalLedgerEntry.GenerateNewIdentity();

            return generalLedgerEntry;
        }
    }
}

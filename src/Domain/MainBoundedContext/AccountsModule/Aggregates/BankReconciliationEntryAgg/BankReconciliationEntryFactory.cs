using System;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.BankReconciliationEntryAgg
{
    public static class BankReconciliationEntryFactory
    {
        /// <summary>
        /// Entries may be written by bulk copy, bypassing the repository, so the factory stamps the creation time.
        /// </summary>
        public static BankReconciliationEntry CreateBankReconciliationEntry(Guid bankReconciliationPeriodId, Guid journalEntryId, string remarks = null)
        {
            var bankReconciliationEntry = new BankReconciliationEntry
            {
                BankReconciliationPeriodId = bankReconciliationPeriodId,
                JournalEntryId = journalEntryId,
                Remarks = remarks,
                CreatedDate = DateTime.Now
            };

            bankReconciliationEntry.GenerateNewIdentity();

            return bankReconciliationEntry;
        }
    }
}

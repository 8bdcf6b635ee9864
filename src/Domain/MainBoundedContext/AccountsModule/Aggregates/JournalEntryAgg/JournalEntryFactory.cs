/*
 * Creates a journal entry that takes its JournalId, creator and creation time from the given
 * journal, and its value date too when the journal has one. The journal must already have its
 * identity, and the entry is not added to journal.JournalEntries here.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.JournalEntryAgg
{
    public static class JournalEntryFactory
    {
        public static JournalEntry CreateJournalEntry(Journal journal, Guid chartOfAccountId, Guid contraChartOfAccountId, Guid? customerAccountId, decimal amount, Guid? costCenterId = null, string remarks = null, int referenceType = 0, Guid? referenceId = null)
        {
            // A null journal throws here, before any entry exists.
            var journalEntry = new JournalEntry
            {
                JournalId = journal.Id,
                Journal = journal,
                ChartOfAccountId = chartOfAccountId,
                ContraChartOfAccountId = contraChartOfAccountId,
                CustomerAccountId = customerAccountId,
                CostCenterId = costCenterId,
                ReferenceType = referenceType,
                ReferenceId = referenceId,
                Amount = amount,
                ValueDate = journal.ValueDate ?? journal.CreatedDate,
                Remarks = remarks,
                CreatedBy = journal.CreatedBy,
                CreatedDate = journal.CreatedDate
            };

            journalEntry.GenerateNewIdentity();

            return journalEntry;
        }
    }
}

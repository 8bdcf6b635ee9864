/*
 * Links one journal entry to a bank reconciliation period, with remarks and a byte Status; the
 * virtual JournalEntry navigation lets queries reach the journal's descriptions.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalEntryAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.BankReconciliationEntryAgg
{
    public class BankReconciliationEntry : Entity
    {
        public Guid BankReconciliationPeriodId { get; set; }

        public Guid JournalEntryId { get; set; }

        public virtual JournalEntry JournalEntry { get; set; }

        public string Remarks { get; set; }

        public byte Status { get; set; }
    }
}

/*
 * Flat row linking a journal entry to a bank reconciliation period, with a SequentialId next to
 * the Guid Id and a byte Status, and not derived from BindingModelBase.
 */
using System;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class BankReconciliationEntryBulkCopyDTO
    {
        public Guid Id { get; set; }

        public int SequentialId { get; set; }

        public Guid BankReconciliationPeriodId { get; set; }

        public Guid JournalEntryId { get; set; }

        public string Remarks { get; set; }

        public byte Status { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}

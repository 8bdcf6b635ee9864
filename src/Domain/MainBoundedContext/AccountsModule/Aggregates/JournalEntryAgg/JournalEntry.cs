using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.JournalEntryAgg
{
    /// <summary>
    /// One side of a journal on a general ledger account, and on a customer account when it has
    /// one: a credit is a positive amount, a debit a negative one.
    /// </summary>
    public class JournalEntry : Entity
    {
        public Guid JournalId { get; set; }

        public virtual Journal Journal { get; set; }

        public Guid ChartOfAccountId { get; set; }

        public Guid ContraChartOfAccountId { get; set; }

        public Guid? CustomerAccountId { get; set; }

        public Guid? CostCenterId { get; set; }

        public int ReferenceType { get; set; }

        public Guid? ReferenceId { get; set; }

        public decimal Amount { get; set; }

        public DateTime? ValueDate { get; set; }

        public string Remarks { get; set; }
    }
}

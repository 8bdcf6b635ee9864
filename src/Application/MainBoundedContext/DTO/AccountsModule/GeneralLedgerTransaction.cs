using System;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    /// <summary>
    /// A journal entry as a line of an account's statement, with the account's balance after it.
    /// </summary>
    public class GeneralLedgerTransaction
    {
        public Guid Id { get; set; }

        public DateTime JournalCreatedDate { get; set; }

        public string JournalPrimaryDescription { get; set; }

        public string JournalSecondaryDescription { get; set; }

        public string JournalReference { get; set; }

        public DateTime? JournalValueDate { get; set; }

        public decimal Amount { get; set; }

        public decimal RunningBalance { get; set; }
    }
}

/*
 * Builds query specifications over the reconciliation entries of one period. They filter by status
 * and, in the full-text search, by a lower-cased substring matched against the entry remarks and
 * the linked journal's descriptions and reference.
 */
using System;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.BankReconciliationEntryAgg
{
    public static class BankReconciliationEntrySpecifications
    {
        public static Specification<BankReconciliationEntry> UnreconciledBankReconciliationEntryWithBankReconciliationPeriodId(Guid bankReconciliationPeriodId)
        {
            return new DirectSpecification<BankReconciliationEntry>(e => e.BankReconciliationPeriodId == bankReconciliationPeriodId && e.Status == (byte)BankReconciliationEntryStatus.Unreconciled);
        }

        public static Specification<BankReconciliationEntry> ReconciledBankReconciliationEntryWithBankReconciliationPeriodId(Guid bankReconciliationPeriodId)
        {
            return new DirectSpecification<BankReconciliationEntry>(e => e.BankReconciliationPeriodId == bankReconciliationPeriodId && e.Status == (byte)BankReconciliationEntryStatus.Reconciled);
        }

        /// <summary>
        /// Entries of the period whose remarks or journal descriptions hold the text. The filter picks a status
        /// (a BankReconciliationEntryStatus value); any other value takes all entries.
        /// </summary>
        public static Specification<BankReconciliationEntry> BankReconciliationEntryFullText(Guid bankReconciliationPeriodId, string text, int journalEntryFilter)
        {
            // The period condition always applies; the status and text conditions below are ANDed
            // onto it only when they are given.
            Specification<BankReconciliationEntry> specification = new DirectSpecification<BankReconciliationEntry>(e => e.BankReconciliationPeriodId == bankReconciliationPeriodId);

            // Enum.IsDefined checks the int against the enum's declared values, so a filter that
            // names no declared status adds no condition and entries of every status are returned.
            if (Enum.IsDefined(typeof(BankReconciliationEntryStatus), journalEntryFilter))
                specification &= new DirectSpecification<BankReconciliationEntry>(e => e.Status == journalEntryFilter);

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            // The text is trimmed and lower-cased once here, and each column is lower-cased inside
            // the expression, so matching ignores case; for example " Rent " becomes "rent" and
            // matches "Office RENT".
            text = text.Trim().ToLower();

            // The four columns are joined with OR, so a match in any one of them keeps the entry,
            // and the result is ANDed with the period and status conditions.
            return specification & new DirectSpecification<BankReconciliationEntry>(e => e.Remarks.ToLower().Contains(text) || e.JournalEntry.Journal.PrimaryDescription.ToLower().Contains(text)
                || e.JournalEntry.Journal.SecondaryDescription.ToLower().Contains(text) || e.JournalEntry.Journal.Reference.ToLower().Contains(text));
        }
    }
}

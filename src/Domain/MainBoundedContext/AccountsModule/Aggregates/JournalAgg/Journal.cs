/*
 * Holds the journal header fields that JournalFactory fills and hashes, plus the entries that make
 * up the journal.
 */
using System;
using System.Collections.Generic;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalEntryAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg
{
    /// <summary>
    /// A posting to the general ledger: a total value in a posting period and branch, made of
    /// entries that balance (credits positive, debits negative).
    /// </summary>
    public class Journal : Entity
    {
        /// <summary>
        /// Starts with an empty entry set, so entries can be added without a null check.
        /// </summary>
        public Journal()
        {
            JournalEntries = new HashSet<JournalEntry>();
        }

        public Guid? ParentId { get; set; }

        public Guid PostingPeriodId { get; set; }

        public Guid BranchId { get; set; }

        public Guid? JournalNumberId { get; set; }

        public decimal TotalValue { get; set; }

        public string PrimaryDescription { get; set; }

        public string SecondaryDescription { get; set; }

        public string Reference { get; set; }

        public int ModuleNavigationItemCode { get; set; }

        public int TransactionCode { get; set; }

        public DateTime? ValueDate { get; set; }

        public int ChargeType { get; set; }

        public bool SuppressAccountAlert { get; set; }

        public bool IsReversed { get; set; }

        public int Category { get; set; }

        /// <summary>
        /// Set by JournalFactory from Id, ParentId, PostingPeriodId, BranchId, TotalValue, the
        /// descriptions, Reference and TransactionCode. Changing any of these without recomputing
        /// the hash makes a later comparison fail.
        /// </summary>
        public string IntegrityHash { get; set; }

        public bool IsLocked { get; set; }

        public virtual ICollection<JournalEntry> JournalEntries { get; set; }

        /// <summary>
        /// One-way: nothing in this class clears IsLocked, and the flag is not part of the
        /// integrity hash.
        /// </summary>
        public void Lock()
        {
            IsLocked = true;
        }
    }
}

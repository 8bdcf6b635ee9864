/*
 * Creates journals stamped with creator, creation time, identity and integrity hash, and exposes
 * the hash function so a stored IntegrityHash can be recomputed and compared. The hash must follow
 * GenerateNewIdentity because Id is among the hashed fields.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg
{
    public static class JournalFactory
    {
        /// <summary>
        /// A null serviceHeader leaves CreatedBy null instead of throwing.
        /// </summary>
        public static Journal CreateJournal(Guid? parentId, Guid postingPeriodId, Guid branchId, Guid? journalNumberId, decimal amount, string primaryDescription, string secondaryDescription, string reference, int moduleNavigationItemCode, int transactionCode, DateTime? valueDate, ServiceHeader serviceHeader, int chargeType = 0, bool suppressAccountAlert = false, bool isReversed = false, int category = 0)
        {
            var journal = new Journal
            {
                ParentId = parentId,
                PostingPeriodId = postingPeriodId,
                BranchId = branchId,
                JournalNumberId = journalNumberId,
                TotalValue = amount,
                PrimaryDescription = primaryDescription,
                SecondaryDescription = secondaryDescription,
                Reference = reference,
                ModuleNavigationItemCode = moduleNavigationItemCode,
                TransactionCode = transactionCode,
                ValueDate = valueDate,
                ChargeType = chargeType,
                SuppressAccountAlert = suppressAccountAlert,
                IsReversed = isReversed,
                Category = category,
                CreatedBy = serviceHeader != null ? serviceHeader.ApplicationUserName : null,
                CreatedDate = DateTime.Now
            };

            journal.GenerateNewIdentity();

            // Done last so the hash covers the final Id; changing a hashed field later requires
            // calling ComputeIntegrityHash again.
            journal.IntegrityHash = ComputeIntegrityHash(journal);

            return journal;
        }

        /// <summary>
        /// A SHA-256 digest of the journal's identity, period, branch, value and descriptions, so a
        /// later change to any of them can be detected.
        /// </summary>
        public static string ComputeIntegrityHash(Journal journal)
        {
            // string.Join writes a null ParentId or description as an empty string. TotalValue is
            // formatted with the invariant culture, so 1234.5 always hashes as "1234.5", not
            // "1234,5". ValueDate, IsReversed, Category and the other fields outside this list can
            // change without changing the hash.
            var text = string.Join("|", journal.Id, journal.ParentId, journal.PostingPeriodId, journal.BranchId,
                journal.TotalValue.ToString(CultureInfo.InvariantCulture), journal.PrimaryDescription, journal.SecondaryDescription, journal.Reference, journal.TransactionCode);

            using (var sha = SHA256.Create())
            {
                // BitConverter gives dash-separated hex pairs; removing the dashes leaves a
                // 64-character uppercase hex string.
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", string.Empty);
            }
        }
    }
}

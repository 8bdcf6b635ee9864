/*
 * Builds general ledger entry queries: all entries of a ledger, the entries of a ledger with a
 * given status, and the posting queue.
 */
using System;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.GeneralLedgerEntryAgg
{
    public static class GeneralLedgerEntrySpecifications
    {
        public static Specification<GeneralLedgerEntry> GeneralLedgerEntryWithGeneralLedgerId(Guid generalLedgerId)
        {
            return new DirectSpecification<GeneralLedgerEntry>(e => e.GeneralLedgerId == generalLedgerId);
        }

        /// <summary>
        /// The int status is compared with a byte, so values above 255 match no entry.
        /// </summary>
        public static Specification<GeneralLedgerEntry> GeneralLedgerEntryWithGeneralLedgerId(Guid generalLedgerId, int status)
        {
            return new DirectSpecification<GeneralLedgerEntry>(e => e.GeneralLedgerId == generalLedgerId && e.Status == status);
        }

        /// <summary>
        /// Pending entries of authorized ledgers, created in the last daysCap days: those waiting to be posted.
        /// </summary>
        public static Specification<GeneralLedgerEntry> QueableGeneralLedgerEntries(int daysCap)
        {
            // The cutoff is fixed when the specification is built. With daysCap 7 built at noon,
            // entries from noon seven days back onward qualify, and reusing the object later keeps
            // that same cutoff.
            var cutOffDate = DateTime.Now.AddDays(-daysCap);

            return new DirectSpecification<GeneralLedgerEntry>(e => e.Status == (byte)GeneralLedgerEntryStatus.Pending && e.GeneralLedger.Status == (byte)GeneralLedgerStatus.Authorized && e.CreatedDate >= cutOffDate);
        }
    }
}

/*
 * Builds filters over aging spool entries: by spool, by spool plus status and optional customer
 * text, and queued entries created within a day cap.
 */
using System;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanAgingSpoolEntryAgg
{
    public static class LoanAgingSpoolEntrySpecifications
    {
        public static Specification<LoanAgingSpoolEntry> LoanAgingSpoolEntryWithLoanAgingSpoolId(Guid loanAgingSpoolId)
        {
            return new DirectSpecification<LoanAgingSpoolEntry>(c => c.LoanAgingSpoolId == loanAgingSpoolId);
        }

        public static Specification<LoanAgingSpoolEntry> LoanAgingSpoolEntryWithLoanAgingSpoolId(Guid loanAgingSpoolId, int status, string text, int customerFilter)
        {
            var entryStatus = (byte)status;

            // The spool and status filters always apply. The byte cast truncates out-of-range ints
            // in the default unchecked context.
            Specification<LoanAgingSpoolEntry> specification = LoanAgingSpoolEntryWithLoanAgingSpoolId(loanAgingSpoolId) & new DirectSpecification<LoanAgingSpoolEntry>(c => c.Status == entryStatus);

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            // Customer text matching goes to CustomerTextSpecification through
            // CustomerAccount.Customer, with customerFilter passed along unchanged.
            return specification & CustomerTextSpecification.Through<LoanAgingSpoolEntry>(c => c.CustomerAccount.Customer, text, customerFilter);
        }

        public static Specification<LoanAgingSpoolEntry> QueableLoanAgingSpoolEntries(int daysCap)
        {
            var queued = (byte)LoanAgingSpoolEntryStatus.Queued;

            // Fixed at build time. A daysCap of 3 keeps queued entries created at or after three
            // days before then.
            var cutOffDate = DateTime.Now.AddDays(-daysCap);

            return new DirectSpecification<LoanAgingSpoolEntry>(c => c.Status == queued && c.CreatedDate >= cutOffDate);
        }
    }
}

/*
 * Creates an aging spool entry that links a spool and a customer account, with a new identity and
 * CreatedDate set to the local current time.
 */
using System;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanAgingSpoolEntryAgg
{
    public static class LoanAgingSpoolEntryFactory
    {
        public static LoanAgingSpoolEntry CreateLoanAgingSpoolEntry(Guid loanAgingSpoolId, Guid customerAccountId)
        {
            var loanAgingSpoolEntry = new LoanAgingSpoolEntry();

            loanAgingSpoolEntry.GenerateNewIdentity();

            loanAgingSpoolEntry.LoanAgingSpoolId = loanAgingSpoolId;

            loanAgingSpoolEntry.CustomerAccountId = customerAccountId;

            // The queueable-entries filter measures its day cap against this value.
            loanAgingSpoolEntry.CreatedDate = DateTime.Now;

            return loanAgingSpoolEntry;
        }
    }
}

/*
 * Creates an aging spool with a new identity, date filter, cut-off date and reference. BatchNumber
 * is not set here and stays 0.
 */
using System;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanAgingSpoolAgg
{
    public static class LoanAgingSpoolFactory
    {
        public static LoanAgingSpool CreateLoanAgingSpool(int dateFilter, DateTime cutOffDate, string reference)
        {
            var loanAgingSpool = new LoanAgingSpool();

            loanAgingSpool.GenerateNewIdentity();

            loanAgingSpool.DateFilter = dateFilter;

            // The cut-off is stored exactly as passed.
            loanAgingSpool.CutOffDate = cutOffDate;

            loanAgingSpool.Reference = reference;

            return loanAgingSpool;
        }
    }
}

/*
 * Builds specifications over reconciliation periods: all of them, only top-level ones with no
 * parent, or a status and date-overlap filter with an optional case-insensitive text match.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.BankReconciliationPeriodAgg
{
    public static class BankReconciliationPeriodSpecifications
    {
        public static Specification<BankReconciliationPeriod> DefaultSpec()
        {
            return new TrueSpecification<BankReconciliationPeriod>();
        }

        public static Specification<BankReconciliationPeriod> ParentBankReconciliationPeriods()
        {
            return new DirectSpecification<BankReconciliationPeriod>(p => p.ParentId == null);
        }

        /// <summary>
        /// Periods of the status that overlap the dates, whose bank details, remarks or G/L account name hold the text.
        /// </summary>
        public static Specification<BankReconciliationPeriod> BankReconciliationPeriodFullText(int status, DateTime startDate, DateTime endDate, string text)
        {
            // A period overlaps the range when it starts on or before endDate and ends on or after
            // startDate; for example, a 1–31 March period matches a search of 15 March–10 April
            // but not one of 1–10 April.
            Specification<BankReconciliationPeriod> specification = new DirectSpecification<BankReconciliationPeriod>(p => p.Status == status && p.DurationStartDate <= endDate && p.DurationEndDate >= startDate);

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            text = text.Trim().ToLower();

            return specification & new DirectSpecification<BankReconciliationPeriod>(p => p.BankBranchName.ToLower().Contains(text) || p.BankAccountNumber.ToLower().Contains(text)
                || p.Remarks.ToLower().Contains(text) || p.ChartOfAccount.AccountName.ToLower().Contains(text));
        }
    }
}

/*
 * Builds general ledger queries from an inclusive CreatedDate range, optionally narrowed by search
 * text. GeneralLedgersWithStatus adds a status test in front of the same range and text filter.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.GeneralLedgerAgg
{
    public static class GeneralLedgerSpecifications
    {
        public static Specification<GeneralLedger> DefaultSpec()
        {
            return new TrueSpecification<GeneralLedger>();
        }

        public static Specification<GeneralLedger> GeneralLedgerWithDateRangeAndFullText(DateTime startDate, DateTime endDate, string text)
        {
            Specification<GeneralLedger> specification = new DirectSpecification<GeneralLedger>(g => g.CreatedDate >= startDate && g.CreatedDate <= endDate);

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            text = text.Trim().ToLower();

            // The ledger number is matched as text, so "12" finds ledgers 12, 112 and 1205;
            // remarks are matched case-insensitively.
            return specification & new DirectSpecification<GeneralLedger>(g => g.Remarks.ToLower().Contains(text) || g.LedgerNumber.ToString().Contains(text));
        }

        public static Specification<GeneralLedger> GeneralLedgersWithStatus(int status, DateTime startDate, DateTime endDate, string text)
        {
            // An int status above 255 can never equal the byte Status, so such a call matches
            // nothing.
            return new DirectSpecification<GeneralLedger>(g => g.Status == status) & GeneralLedgerWithDateRangeAndFullText(startDate, endDate, text);
        }
    }
}

/*
 * Filters in-house cheques by text, by a creation date window plus text, or by branch among
 * unprinted cheques plus text. Each composite ANDs its extra predicate with the text filter, which
 * matches all cheques when the text is blank.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.InHouseChequeAgg
{
    public static class InHouseChequeSpecifications
    {
        public static Specification<InHouseCheque> DefaultSpec()
        {
            return new TrueSpecification<InHouseCheque>();
        }

        public static Specification<InHouseCheque> InHouseChequeFullText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            text = text.Trim().ToLower();

            return new DirectSpecification<InHouseCheque>(c => c.Payee.ToLower().Contains(text) || c.Reference.ToLower().Contains(text) || c.PrintedNumber.ToLower().Contains(text));
        }

        public static Specification<InHouseCheque> InHouseChequeFullText(DateTime startDate, DateTime endDate, string text)
        {
            // The window runs from the start day's midnight up to, but not including, midnight
            // after the end day: a start on day D at 10:30 and an end on day E at 09:00 cover all
            // of days D through E.
            var from = startDate.Date;
            var to = endDate.Date.AddDays(1);

            return InHouseChequeFullText(text) & new DirectSpecification<InHouseCheque>(c => c.CreatedDate >= from && c.CreatedDate < to);
        }

        public static Specification<InHouseCheque> UnPrintedInHouseChequesWithBranchId(Guid branchId, string text)
        {
            return InHouseChequeFullText(text) & new DirectSpecification<InHouseCheque>(c => c.BranchId == branchId && !c.IsPrinted);
        }
    }
}

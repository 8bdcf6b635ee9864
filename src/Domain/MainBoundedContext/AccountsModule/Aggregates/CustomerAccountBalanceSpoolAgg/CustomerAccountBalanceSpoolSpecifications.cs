/*
 * Selects the spools whose CreatedDate falls in a date range, with both ends inclusive. The result
 * can be narrowed by a case-insensitive substring of Reference.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountBalanceSpoolAgg
{
    public static class CustomerAccountBalanceSpoolSpecifications
    {
        public static Specification<CustomerAccountBalanceSpool> CustomerAccountBalanceSpoolsWithDateRangeAndFilter(DateTime startDate, DateTime endDate, string text)
        {
            Specification<CustomerAccountBalanceSpool> specification = new DirectSpecification<CustomerAccountBalanceSpool>(s => s.CreatedDate >= startDate && s.CreatedDate <= endDate);

            // Blank text returns the date filter on its own.
            if (string.IsNullOrWhiteSpace(text))
                return specification;

            // Lowered once here and then compared with the lowered Reference, so "ABC" and "abc"
            // match alike.
            text = text.Trim().ToLower();

            return specification & new DirectSpecification<CustomerAccountBalanceSpool>(s => s.Reference.ToLower().Contains(text));
        }
    }
}

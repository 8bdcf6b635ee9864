/*
 * Specifications that find the rate for a currency pair on a given day, or search rates by the
 * descriptions and ISO codes of their currencies.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.ForeignExchangeRateAgg
{
    public static class ForeignExchangeRateSpecifications
    {
        public static Specification<ForeignExchangeRate> ForeignExchangeRateCurrencyPairs(Guid baseCurrencyId, Guid quoteCurrencyId, DateTime effectiveDate)
        {
            // Truncating to the day and adding one day gives a half-open window. For example, a
            // rate dated 5 March 14:30 matches any effectiveDate on 5 March, but one dated 6 March
            // 00:00 does not.
            var date = effectiveDate.Date;
            var nextDate = date.AddDays(1);

            return new DirectSpecification<ForeignExchangeRate>(r => r.BaseCurrencyId == baseCurrencyId && r.QuoteCurrencyId == quoteCurrencyId && r.EffectiveDate >= date && r.EffectiveDate < nextDate);
        }

        public static Specification<ForeignExchangeRate> ForeignExchangeRateFullText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<ForeignExchangeRate>();

            text = text.Trim().ToLower();

            // Tests both the base and the quote currency, so "usd" finds rates with USD on either
            // side.
            return new DirectSpecification<ForeignExchangeRate>(r => r.BaseCurrency.Description.ToLower().Contains(text) || r.BaseCurrency.ISOCode.ToLower().Contains(text)
                || r.QuoteCurrency.Description.ToLower().Contains(text) || r.QuoteCurrency.ISOCode.ToLower().Contains(text));
        }
    }
}

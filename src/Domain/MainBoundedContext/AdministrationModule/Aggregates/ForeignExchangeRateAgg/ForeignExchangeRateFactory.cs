/*
 * Creates a ForeignExchangeRate from the two currency ids, the effective date and the average
 * rate, then gives it a new identity. The date is stored as given, time included, and no input is
 * checked.
 */
using System;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.ForeignExchangeRateAgg
{
    public static class ForeignExchangeRateFactory
    {
        public static ForeignExchangeRate CreateForeignExchangeRate(Guid baseCurrencyId, Guid quoteCurrencyId, DateTime effectiveDate, decimal averageRate)
        {
            var foreignExchangeRate = new ForeignExchangeRate
            {
                BaseCurrencyId = baseCurrencyId,
                QuoteCurrencyId = quoteCurrencyId,
                EffectiveDate = effectiveDate,
                AverageRate = averageRate,
            };

            foreignExchangeRate.GenerateNewIdentity();

            return foreignExchangeRate;
        }
    }
}

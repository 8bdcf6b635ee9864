/*
 * A rate record that pairs a base currency with a quote currency, each held as an id and as a
 * navigable Currency. It also holds the date the rate takes effect and an average rate.
 */
using System;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.CurrencyAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.ForeignExchangeRateAgg
{
    public class ForeignExchangeRate : Entity
    {
        public Guid BaseCurrencyId { get; set; }

        public virtual Currency BaseCurrency { get; set; }

        public Guid QuoteCurrencyId { get; set; }

        public virtual Currency QuoteCurrency { get; set; }

        public DateTime EffectiveDate { get; set; }

        public decimal AverageRate { get; set; }
    }
}

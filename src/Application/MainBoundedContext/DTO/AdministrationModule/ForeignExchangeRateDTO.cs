/*
 * Holds the average rate between a base currency and a quote currency from an effective date, with
 * each currency's description and ISO code copied in.
 */
using System;

namespace Application.MainBoundedContext.DTO.AdministrationModule
{
    public class ForeignExchangeRateDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid BaseCurrencyId { get; set; }

        public string BaseCurrencyDescription { get; set; }

        public string BaseCurrencyISOCode { get; set; }

        /// <summary>
        /// Nothing here stops the base and quote currencies from being the same.
        /// </summary>
        public Guid QuoteCurrencyId { get; set; }

        public string QuoteCurrencyDescription { get; set; }

        public string QuoteCurrencyISOCode { get; set; }

        public DateTime EffectiveDate { get; set; }

        public decimal AverageRate { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}

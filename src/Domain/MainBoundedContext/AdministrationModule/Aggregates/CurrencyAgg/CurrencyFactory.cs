/*
 * Creates a Currency from a description, symbol, ISO code and ISO number, then generates its
 * identity. It starts unlocked, and the ISO values are not checked against CurrencyCode.
 */
namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.CurrencyAgg
{
    public static class CurrencyFactory
    {
        public static Currency CreateCurrency(string description, string symbol, string isoCode, int isoNumber)
        {
            var currency = new Currency
            {
                Description = description,
                Symbol = symbol,
                ISOCode = isoCode,
                ISONumber = isoNumber,
            };

            currency.GenerateNewIdentity();

            return currency;
        }
    }
}

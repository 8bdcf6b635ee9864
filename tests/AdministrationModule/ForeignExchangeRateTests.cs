/*
 * Checks that an exchange rate is stored once per currency pair and date, and that it is found by
 * currency code. NewCurrency seeds the standard currencies, then adds one with the given code as
 * both its ISO code and symbol and a random ISO number of at least 10000. The test creates two
 * such currencies and adds the same rate twice on one day.
 */
using System;
using System.Linq;
using Application.MainBoundedContext.AdministrationModule.Services;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Xunit;

namespace Tests.AdministrationModule
{
    public class ForeignExchangeRateTests
    {
        private static CurrencyDTO NewCurrency(string code)
        {
            var number = new Random().Next(10000, int.MaxValue);

            Fixture.Resolve<ICurrencyAppService>().SeedCurrencies(Fixture.ServiceHeader);

            return Fixture.Resolve<ICurrencyAppService>().AddNewCurrency(new CurrencyDTO { Description = "Test " + code, ISOCode = code, ISONumber = number, Symbol = code }, Fixture.ServiceHeader);
        }

        [Fact]
        public void RateIsAddedOncePerPairAndDateAndFoundByCurrency()
        {
            var service = Fixture.Resolve<IForeignExchangeRateAppService>();
            // Eight hex characters from a new Guid make FindForeignExchangeRates match only this
            // test's currencies. The "Q" prefix keeps the quote code different from the base code.
            var code = Guid.NewGuid().ToString("N").Substring(0, 8);
            var baseCurrency = NewCurrency(code);
            var quoteCurrency = NewCurrency("Q" + code);
            var rate = new ForeignExchangeRateDTO { BaseCurrencyId = baseCurrency.Id, QuoteCurrencyId = quoteCurrency.Id, EffectiveDate = new DateTime(2024, 5, 1, 9, 0, 0), AverageRate = 129.5m };

            var added = service.AddNewForeignExchangeRate(rate, Fixture.ServiceHeader);
            // Moving 09:00 to 14:00 keeps the date 1 May 2024, so the second add is treated as the
            // same pair and date and yields null.
            rate.EffectiveDate = rate.EffectiveDate.AddHours(5);
            var duplicate = service.AddNewForeignExchangeRate(rate, Fixture.ServiceHeader);

            Assert.NotNull(added);
            Assert.Null(duplicate);
            // Only the first rate is stored, so searching by the base code returns one rate with
            // the original 129.5.
            Assert.Equal(129.5m, service.FindForeignExchangeRates(code, Fixture.ServiceHeader).Single().AverageRate);
        }
    }
}

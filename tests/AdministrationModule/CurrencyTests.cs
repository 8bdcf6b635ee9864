/*
 * Checks that a currency's ISO code can be changed, but that taking another currency's ISO number
 * is refused with InvalidOperationException. Standard currencies are seeded first, and random ISO
 * numbers keep this test's rows apart from them.
 */
using System;
using Application.MainBoundedContext.AdministrationModule.Services;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Xunit;

namespace Tests.AdministrationModule
{
    public class CurrencyTests
    {
        [Fact]
        public void ISOCodeIsChangedButTheNumberOfAnotherCurrencyIsRefused()
        {
            var service = Fixture.Resolve<ICurrencyAppService>();
            service.SeedCurrencies(Fixture.ServiceHeader);
            // Next(10000, int.MaxValue) is at least 10000, so number - 1 below stays positive. For
            // example, 50000 and 49999 give two distinct neighbouring numbers.
            var number = new Random().Next(10000, int.MaxValue);
            var currency = service.AddNewCurrency(new CurrencyDTO { Description = "Test Shilling", ISOCode = "TSA", ISONumber = number, Symbol = "T" }, Fixture.ServiceHeader);
            var other = service.AddNewCurrency(new CurrencyDTO { Description = "Other Shilling", ISOCode = "OSA", ISONumber = number - 1, Symbol = "O" }, Fixture.ServiceHeader);

            currency.ISOCode = "TSB";
            Assert.True(service.UpdateCurrency(currency, Fixture.ServiceHeader));
            Assert.Equal("TSB", service.FindCurrency(currency.Id, Fixture.ServiceHeader).ISOCode);

            // The ISO number is copied from the other currency; the ISO code stays "TSB", so the
            // refusal can only come from the number.
            currency.ISONumber = other.ISONumber;
            Assert.Throws<InvalidOperationException>(() => service.UpdateCurrency(currency, Fixture.ServiceHeader));
        }
    }
}

/*
 * Runs application service calls as text commands through Fixture.Execute, each a service and
 * method name followed by JSON arguments keyed by parameter name. The returned object is cast and
 * checked: seeding and searching currencies, refusing a taken ISO number, and adding, paging and
 * validating vehicle routes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Application.MainBoundedContext.DTO.VehicleFleetModule;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.Slice
{
    /// <summary>
    /// The first slice, end to end through the host's typed commands: the composition, the scopes, the repository and PostgreSQL.
    /// </summary>
    public class SliceTests
    {
        [Fact]
        public void SeededCurrenciesAreFoundByText()
        {
            Assert.Equal(true, Fixture.Execute("ICurrencyAppService.SeedCurrencies {}"));

            // Execute returns object, so the result is cast to the list type the service method
            // returns.
            var currencies = (List<CurrencyDTO>)Fixture.Execute("ICurrencyAppService.FindCurrencies {\"text\": \"Euro\"}");

            Assert.Contains(currencies, c => c.ISOCode == "EUR" && c.ISONumber == 978);
            // The search text "Euro" filters the seeded set, so the shilling must not appear.
            Assert.DoesNotContain(currencies, c => c.ISOCode == "KES");
        }

        [Fact]
        public void CurrencyWithATakenISONumberIsNotAdded()
        {
            Fixture.Execute("ICurrencyAppService.SeedCurrencies {}");

            // The seeded currencies already hold ISO number 404. Though the code KSX is new, the
            // clash on number makes AddNewCurrency return null rather than throw.
            Assert.Null(Fixture.Execute("ICurrencyAppService.AddNewCurrency {\"currencyDTO\": {\"Description\": \"Shilling\", \"ISOCode\": \"KSX\", \"ISONumber\": 404, \"Symbol\": \"K\"}}"));
        }

        [Fact]
        public void AddedVehicleRouteIsFoundByTextInItsPage()
        {
            var added = (VehicleRouteDTO)Fixture.Execute("IVehicleRouteAppService.AddNewVehicleRouteAsync {\"vehicleRouteDTO\": {\"Description\": \"Nairobi - Thika\"}}");

            var page = (PageCollectionInfo<VehicleRouteDTO>)Fixture.Execute("IVehicleRouteAppService.FindVehicleRoutesAsync {\"text\": \"Thika\", \"pageIndex\": 0, \"pageSize\": 10}");

            Assert.Contains(page.PageCollection, r => r.Id == added.Id && r.Description == "Nairobi - Thika");
            // ItemsCount equals the page's own count, so every matching route fits within the one
            // page of ten.
            Assert.Equal(page.PageCollection.Count, page.ItemsCount);
        }

        [Fact]
        public void VehicleRouteWithoutDescriptionIsRefused()
        {
            // An empty description is refused with an InvalidOperationException whose message
            // names the field.
            var exception = Assert.Throws<InvalidOperationException>(() => Fixture.Execute("IVehicleRouteAppService.AddNewVehicleRouteAsync {\"vehicleRouteDTO\": {\"Description\": \"\"}}"));

            Assert.Contains("Description", exception.Message);
        }
    }
}

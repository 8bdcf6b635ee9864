/*
 * Checks that the owners of a point-of-sale agency are replaced wholesale and that the agency can
 * be found by a text search. An agency is added, its owners are written twice, then the owners and
 * a page of agencies are read back, each call awaited in turn.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.RegistryModule.Services;
using Xunit;

namespace Tests.RegistryModule
{
    public class PointOfSaleAgencyTests
    {
        [Fact]
        public async Task OwnersOfAnAgencyAreReplacedByTheGivenOnes()
        {
            var service = Fixture.Resolve<IPointOfSaleAgencyAppService>();

            var agency = await service.AddNewPointOfSaleAgencyAsync(new PointOfSaleAgencyDTO { CustomerId = Guid.NewGuid(), Description = "Corner Shop Agency", CommercialActivity = "Retail", RegistrationDate = DateTime.Today, AddressCity = "Nakuru" }, Fixture.ServiceHeader);

            await service.UpdatePointOfSaleAgencyOwnersAsync(agency.Id, new List<PointOfSaleAgencyOwnerDTO> { new PointOfSaleAgencyOwnerDTO { FirstName = "Old", LastName = "Owner" } }, Fixture.ServiceHeader);
            // The second write replaces the first list instead of adding to it, so only the New
            // owner must remain.
            await service.UpdatePointOfSaleAgencyOwnersAsync(agency.Id, new List<PointOfSaleAgencyOwnerDTO> { new PointOfSaleAgencyOwnerDTO { FirstName = "New", LastName = "Owner", IdentityCardNumber = "12345678" } }, Fixture.ServiceHeader);

            // IdentityCardNumber was set only in the second list, so finding it confirms which
            // list was kept.
            var owner = Assert.Single(await service.FindPointOfSaleAgencyOwnersAsync(agency.Id, Fixture.ServiceHeader));
            Assert.Equal("New", owner.FirstName);
            Assert.Equal("12345678", owner.IdentityCardNumber);

            // The lower-case text nakuru must still find the agency whose city is Nakuru.
            var page = await service.FindPointOfSaleAgenciesAsync("nakuru", 0, 0, 10, Fixture.ServiceHeader);
            Assert.Contains(page.PageCollection, a => a.Id == agency.Id);
        }
    }
}

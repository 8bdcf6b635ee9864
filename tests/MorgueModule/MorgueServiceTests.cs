/*
 * Checks the morgue service catalogue: adding a service together with its commission links,
 * refusing a service without a description, and pricing its charges through the commission
 * service. Commissions come from seeded data through Seeded.CommissionId, so the expected
 * description and amounts depend on that seed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.MorgueModule;
using Application.MainBoundedContext.MorgueModule.Services;
using Xunit;

namespace Tests.MorgueModule
{
    public class MorgueServiceTests
    {
        [Fact]
        public async Task ServiceIsAddedWithItsCommissions()
        {
            var service = Fixture.Resolve<IMorgueServiceAppService>();
            // A Guid in "N" format is 32 hex digits without hyphens; it makes the description
            // unique, so the text search below can use Single.
            var name = "Embalming " + Guid.NewGuid().ToString("N");

            Assert.True(await service.AddNewMorgueServiceAsync(new MorgueServiceDTO { Description = name }, new List<CommissionDTO> { new CommissionDTO { Id = Seeded.CommissionId } }, Fixture.ServiceHeader));

            var added = (await service.FindMorgueServicesAsync(name, 0, 10, Fixture.ServiceHeader)).PageCollection.Single();
            // The linked commission is read back through the morgue service and must carry the
            // seeded commission's description.
            Assert.Equal("Service Fee", (await service.FindCommissionsAsync(added.Id, Fixture.ServiceHeader)).Single().Description);
        }

        [Fact]
        public async Task ServiceWithoutDescriptionIsRefused()
        {
            var exception = await Assert.ThrowsAsync<InvalidOperationException>(() => Fixture.Resolve<IMorgueServiceAppService>().AddNewMorgueServiceAsync(new MorgueServiceDTO(), Fixture.ServiceHeader));

            Assert.Equal("Description is required.", exception.Message);
        }

        [Fact]
        public async Task ServiceChargesAreMultipliedByItsMultiplier()
        {
            var morgueServiceAppService = Fixture.Resolve<IMorgueServiceAppService>();
            var morgueService = await morgueServiceAppService.AddNewMorgueServiceAsync(new MorgueServiceDTO { Description = "Cold storage" }, Fixture.ServiceHeader);
            await morgueServiceAppService.UpdateCommissionsAsync(morgueService.Id, new List<CommissionDTO> { new CommissionDTO { Id = Seeded.CommissionId } }, Fixture.ServiceHeader);
            // The multiplier is set only on the in-memory DTO, which is what the tariff
            // computation receives; nothing is saved.
            morgueService.Multiplier = 4;

            var tariffs = Fixture.Resolve<ICommissionAppService>().ComputeTariffsByMorgueServices(new List<MorgueServiceDTO> { morgueService }, 0m, Fixture.ServiceHeader);

            // With a multiplier of 4, the expected 200 holds only if the seeded commission charges
            // 50 per unit (4 × 50 = 200).
            Assert.Equal(200m, tariffs.Single().Amount);
            Assert.Equal(Seeded.Id(4030), tariffs.Single().CreditGLAccountId);
        }
    }
}

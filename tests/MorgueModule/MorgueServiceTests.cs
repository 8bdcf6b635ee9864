using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.MorgueModule;
using Application.MainBoundedContext.MorgueModule.Services;
using Domain.MainBoundedContext.AccountsModule.Aggregates.ChartOfAccountAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CommissionAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using Xunit;

namespace Tests.MorgueModule
{
    public class MorgueServiceTests
    {
        private static Commission AddFixedCommission(decimal amount)
        {
            var chartOfAccount = new ChartOfAccount { AccountName = "Morgue income", AccountCode = 4100 };
            var commission = new Commission { Description = "Cold storage fee", ChargeType = (int)ChargeType.FixedAmount, ChargeFixedAmount = amount };

            using (var scope = Fixture.Resolve<IDbContextScopeFactory>().Create())
            {
                Fixture.Resolve<IRepository<ChartOfAccount>>().Add(chartOfAccount, Fixture.ServiceHeader);
                commission.CommissionSplits.Add(new CommissionSplit { Id = Guid.NewGuid(), ChartOfAccountId = chartOfAccount.Id, Description = "Income", Percentage = 100m });
                Fixture.Resolve<IRepository<Commission>>().Add(commission, Fixture.ServiceHeader);
                scope.SaveChanges(Fixture.ServiceHeader);
            }

            return commission;
        }

        [Fact]
        public async Task ServiceIsAddedWithItsCommissions()
        {
            var commission = AddFixedCommission(500m);
            var service = Fixture.Resolve<IMorgueServiceAppService>();
            var name = "Embalming " + Guid.NewGuid().ToString("N");

            Assert.True(await service.AddNewMorgueServiceAsync(new MorgueServiceDTO { Description = name }, new List<CommissionDTO> { new CommissionDTO { Id = commission.Id } }, Fixture.ServiceHeader));

            var added = (await service.FindMorgueServicesAsync(name, 0, 10, Fixture.ServiceHeader)).PageCollection.Single();
            Assert.Equal("Cold storage fee", (await service.FindCommissionsAsync(added.Id, Fixture.ServiceHeader)).Single().Description);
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
            var commission = AddFixedCommission(750m);
            var morgueServiceAppService = Fixture.Resolve<IMorgueServiceAppService>();
            var morgueService = await morgueServiceAppService.AddNewMorgueServiceAsync(new MorgueServiceDTO { Description = "Cold storage" }, Fixture.ServiceHeader);
            await morgueServiceAppService.UpdateCommissionsAsync(morgueService.Id, new List<CommissionDTO> { new CommissionDTO { Id = commission.Id } }, Fixture.ServiceHeader);
            morgueService.Multiplier = 4;

            var tariffs = Fixture.Resolve<ICommissionAppService>().ComputeTariffsByMorgueServices(new List<MorgueServiceDTO> { morgueService }, 0m, Fixture.ServiceHeader);

            Assert.Equal(3000m, tariffs.Single().Amount);
            Assert.Equal(commission.CommissionSplits.Single().ChartOfAccountId, tariffs.Single().CreditGLAccountId);
        }
    }
}

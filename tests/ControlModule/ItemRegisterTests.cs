/*
 * Tests item registration and tariff computation. Items come from Seed.InventoryItem, which builds
 * each item with its own category, package type and unit of measure. Levies and their splits are
 * added directly through Fixture.Add and linked to the item before tariffs are computed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.ControlModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.ControlModule;
using Domain.MainBoundedContext.AccountsModule.Aggregates.LevyAgg;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.ControlModule
{
    public class ItemRegisterTests
    {
        [Fact]
        public void AddedItemIsFoundByCodeAndKeepsItsInventoryCategory()
        {
            var item = Seed.InventoryItem("IR-100");

            // Single requires exactly one item with this code.
            var found = (List<ItemRegisterDTO>)Fixture.Execute("IItemRegisterAppService.FindItemRegisterAsync {\"code\": \"IR-100\"}");

            Assert.Equal(item.Id, found.Single().Id);
            Assert.NotNull(found.Single().InventoryCategoryId);
            Assert.Null(found.Single().AssetTypeId);
        }

        [Fact]
        public void AssetItemWithoutAnAssetTypeIsRefused()
        {
            // Wait wraps the service's failure in an AggregateException, so the check reads the
            // inner exception's message.
            var exception = Assert.Throws<AggregateException>(() => Seed.Resolve<IItemRegisterAppService>().AddNewItemRegisterAsync(new ItemRegisterDTO { ItemType = ItemTypeEnum.PPE, Code = "IR-101", Description = "Laptop" }, Seed.Header).Wait());

            Assert.Contains("AssetTypeId", exception.InnerException.Message);
        }

        [Fact]
        public void TariffsSplitTheRoundedLevyChargeAndSkipLockedLevies()
        {
            var item = Seed.InventoryItem("IR-102");
            var exciseAccount = Seed.GLAccount("Excise Duty");
            var levy = Fixture.Add(new Levy { Description = "Excise", ChargePercentage = 2.5 });
            Fixture.Add(new LevySplit { LevyId = levy.Id, Description = "Excise Part A", ChartOfAccountId = exciseAccount.Id, Percentage = 50m });
            Fixture.Add(new LevySplit { LevyId = levy.Id, Description = "Excise Part B", ChartOfAccountId = exciseAccount.Id, Percentage = 50m });
            // The locked levy has a fixed charge of 100. Had it been applied, a tariff of 100
            // would appear beside the two split lines.
            var locked = Fixture.Add(new Levy { Description = "Suspended", ChargeFixedAmount = 100m, IsLocked = true });
            var service = Seed.Resolve<IItemRegisterAppService>();
            Assert.True(service.UpdateItemRegisterLeviesAsync(item.Id, new List<LevyDTO> { new LevyDTO { Id = levy.Id }, new LevyDTO { Id = locked.Id } }, Seed.Header).Result);

            var debitAccountId = Guid.NewGuid();
            var tariffs = service.ComputeTariffsAsync(item.Id, 1030m, debitAccountId, 1100, "Stationery Stock", Seed.Header).Result;

            // 2.5% of 1030 is 25.75, which is rounded to 26 and split 50/50 into 13 and 13; the
            // locked levy adds no line.
            Assert.Equal(new[] { 13m, 13m }, tariffs.Select(x => x.Amount));
            Assert.All(tariffs, x => Assert.Equal(exciseAccount.Id, x.CreditGLAccountId));
            // Every tariff debits the account passed to ComputeTariffsAsync and credits the
            // split's GL account.
            Assert.All(tariffs, x => Assert.Equal(debitAccountId, x.DebitGLAccountId));
        }
    }
}

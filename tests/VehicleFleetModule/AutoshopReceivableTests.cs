/*
 * Integration tests for the autoshop receivable service. The first test builds a chain from stock
 * account to category to item to an inventory of 10 units, then posts a receivable selling 2 units
 * at 50. It checks the apportioned total and the journal value, waits for stock to fall to 8, and
 * reverses the entry once. The second test checks that a value date outside the posting period is
 * refused. Both tests get their services and ServiceHeader from Fixture, and unique references
 * keep each lookup to one row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Application.MainBoundedContext.ControlModule.Services;
using Application.MainBoundedContext.DTO.VehicleFleetModule;
using Application.MainBoundedContext.VehicleFleetModule.Services;
using Domain.MainBoundedContext.AccountsModule.Aggregates.ChartOfAccountAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.PostingPeriodAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.InventoryAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.InventoryCategoryAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.ItemRegisterAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Valrezo.EntityFramework.Interfaces;
using Xunit;

namespace Tests.VehicleFleetModule
{
    public class AutoshopReceivableTests
    {
        [Fact]
        public void ReceivablePostsItsEntriesAndTakesTheItemsOutOfStockUntilReversed()
        {
            // A fresh GUID makes the reference unique, so the later Single() lookups by remarks
            // and journal reference match only this run's records even when earlier runs left data
            // behind.
            var reference = "Job " + Guid.NewGuid().ToString("N");
            var stockAccount = Fixture.Add(new ChartOfAccount { AccountName = "Autoshop stock" });
            var category = Fixture.Add(new InventoryCategory { Description = "Spares", ChartOfAccountId = stockAccount.Id });
            var item = Fixture.Add(new ItemRegister { Description = "Tyre", InventoryCategoryId = category.Id });
            // A starting quantity of 10 is the baseline the polling loop below waits to see
            // change.
            var inventory = Fixture.Add(new Inventory { ItemRegisterId = item.Id, Quantity = 10 });
            var service = Fixture.Resolve<IAutoshopReceivableAppService>();

            Assert.True(service.AddAutoshopReceivable(new AutoshopReceivableDTO { BranchId = Seeded.BranchId, PostingPeriodId = Seeded.PostingPeriodId, CustomerAccountId = Seeded.CustomerAccountId, ValueDate = DateTime.Today, Remarks = reference },
                new List<AutoshopReceivableEntryDTO> { new AutoshopReceivableEntryDTO { InventoryId = inventory.Id, Quantity = 2, SellingPrice = 50, PrimaryDescription = "Tyres", Reference = reference } }, Fixture.ServiceHeader));

            // Single() asserts that exactly one receivable dated today carries this reference.
            var receivable = service.FindAutoshopReceivables(DateTime.Today, DateTime.Today, reference, 0, 0, 10, Fixture.ServiceHeader).PageCollection.Single();
            var entries = service.FindAutoshopReceivableEntries(receivable.Id, 0, 10, Fixture.ServiceHeader);
            // 2 units × 50 selling price = 100.
            Assert.Equal(100m, entries.TotalApportioned);

            // The journal is read straight from its repository, so it is done inside a read-only
            // scope.
            using (Fixture.Resolve<IDbContextScopeFactory>().CreateReadOnly())
            {
                // The journal is matched by its reference ending with the unique reference, and
                // Single() requires exactly one such journal.
                var journal = Fixture.Resolve<IRepository<Journal>>().AllMatching(new DirectSpecification<Journal>(x => x.Reference.EndsWith(reference)), Fixture.ServiceHeader).Single();
                Assert.Equal(100m, journal.TotalValue);
            }

            var quantity = 10m;
            // Polls up to 50 times at 100 ms apart, about 5 seconds, and stops as soon as the
            // quantity leaves 10, so the test tolerates the stock update landing after
            // AddAutoshopReceivable has returned.
            for (var i = 0; i < 50 && quantity == 10m; i++, Thread.Sleep(100))
                quantity = Fixture.Resolve<IInventoryAppService>().FindInventory(inventory.Id, Fixture.ServiceHeader).Quantity;
            // 10 in stock minus 2 sold leaves 8.
            Assert.Equal(8m, quantity);

            Assert.True(service.ReverseAutoshopReceivableEntry(entries.PageCollection.Single().Id, Fixture.ServiceHeader));
            // A second reversal of the same entry returns false, so an entry can be reversed only
            // once.
            Assert.False(service.ReverseAutoshopReceivableEntry(entries.PageCollection.Single().Id, Fixture.ServiceHeader));
            // Reversal puts the 2 units back, 8 + 2 = 10, and this is checked at once without
            // polling.
            Assert.Equal(10m, Fixture.Resolve<IInventoryAppService>().FindInventory(inventory.Id, Fixture.ServiceHeader).Quantity);
        }

        [Fact]
        public void ReceivableDatedOutsideItsPostingPeriodIsRefused()
        {
            // The period runs from 1 January to 31 December 2031.
            var postingPeriod = Fixture.Add(new PostingPeriod { Description = "Period", Duration = new Duration(new DateTime(2031, 1, 1), new DateTime(2031, 12, 31)) });
            // The value date is one day before the period starts, and the branch and customer ids
            // are random.
            var receivable = new AutoshopReceivableDTO { BranchId = Guid.NewGuid(), PostingPeriodId = postingPeriod.Id, CustomerAccountId = Guid.NewGuid(), ValueDate = new DateTime(2030, 12, 31) };
            var entries = new List<AutoshopReceivableEntryDTO> { new AutoshopReceivableEntryDTO { InventoryId = Guid.NewGuid(), Quantity = 1, SellingPrice = 100 } };

            Assert.Throws<ArgumentOutOfRangeException>(() => Fixture.Resolve<IAutoshopReceivableAppService>().AddAutoshopReceivable(receivable, entries, Fixture.ServiceHeader));
        }
    }
}

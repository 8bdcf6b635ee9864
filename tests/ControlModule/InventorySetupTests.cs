/*
 * Exercises the inventory setup services: units of measure, package types, categories and movement
 * histories. Some rows are added through Fixture.Execute command strings that name a service
 * method and carry its arguments as JSON. Others are added through services resolved from Seed,
 * using Seed.Header. Each test adds its own rows and reads them back through a search or a cached
 * lookup.
 */
using System;
using System.Linq;
using Application.MainBoundedContext.ControlModule.Services;
using Application.MainBoundedContext.DTO.ControlModule;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.ControlModule
{
    public class InventorySetupTests
    {
        [Fact]
        public void AddedUnitOfMeasureIsFoundByText()
        {
            var added = (InventoryUnitOfMeasureDTO)Fixture.Execute("IInventoryUnitOfMeasureAppService.AddNewInventoryUnitOfMeasureAsync {\"inventoryUnitOfMeasureDTO\": {\"Description\": \"Dozen\", \"Contains\": 12, \"BaseUnits\": 1}}");

            var page = (PageCollectionInfo<InventoryUnitOfMeasureDTO>)Fixture.Execute("IInventoryUnitOfMeasureAppService.FindInventoryUnitsOfMeasureAsync {\"text\": \"Dozen\", \"pageIndex\": 0, \"pageSize\": 10}");

            // Matching on Id as well as Contains ties the found row to the one just added, not to
            // some other "Dozen" row.
            Assert.Contains(page.PageCollection, x => x.Id == added.Id && x.Contains == 12m);
        }

        [Fact]
        public void UnitOfMeasureThatContainsNothingIsRefused()
        {
            // A unit that contains zero is refused. Through Execute the failure surfaces as
            // InvalidOperationException, not the AggregateException that Wait gives on the direct
            // service calls elsewhere.
            Assert.Throws<InvalidOperationException>(() => Fixture.Execute("IInventoryUnitOfMeasureAppService.AddNewInventoryUnitOfMeasureAsync {\"inventoryUnitOfMeasureDTO\": {\"Description\": \"Empty\", \"Contains\": 0}}"));
        }

        [Fact]
        public void UpdatedPackageTypeIsFoundByItsNewText()
        {
            var service = Seed.Resolve<IInventoryPackageTypeAppService>();
            var added = service.AddNewInventoryPackageTypeAsync(new InventoryPackageTypeDTO { Description = "Crate" }, Seed.Header).Result;

            added.Description = "Wooden crate";
            Assert.True(service.UpdateInventoryPackageTypeAsync(added, Seed.Header).Result);

            // Only the renamed description contains "Wooden", so finding the row proves the update
            // reached the searched text.
            Assert.Contains(service.FindInventoryPackageTypesAsync("Wooden", 0, 10, Seed.Header).Result.PageCollection, x => x.Id == added.Id);
        }

        [Fact]
        public void TopLevelCategoriesDoNotStandInForTheCachedTree()
        {
            var service = Seed.Resolve<IInventoryCategoryAppService>();
            var parent = service.AddNewInventoryCategoryAsync(new InventoryCategoryDTO { Description = "Furniture" }, Seed.Header).Result;
            var child = service.AddNewInventoryCategoryAsync(new InventoryCategoryDTO { Description = "Chairs", ParentId = parent.Id }, Seed.Header).Result;

            // With both flags false the child is left out of the cached list; with the second flag
            // true it appears.
            Assert.DoesNotContain(service.FindCachedInventoryCategories(false, false, Seed.Header), x => x.Id == child.Id);

            Assert.Contains(service.FindCachedInventoryCategories(false, true, Seed.Header), x => x.Id == child.Id);
        }

        [Fact]
        public void CategoryTreeIsFlattenedWithDepthAndTheCacheSeesNewCategories()
        {
            var service = Seed.Resolve<IInventoryCategoryAppService>();
            var parent = service.AddNewInventoryCategoryAsync(new InventoryCategoryDTO { Description = "Consumables" }, Seed.Header).Result;
            // Reading the cache before the child exists means the later read shows whether newly
            // added categories reach the cache.
            service.FindCachedInventoryCategories(true, true, Seed.Header);
            var child = service.AddNewInventoryCategoryAsync(new InventoryCategoryDTO { Description = "Toner", ParentId = parent.Id }, Seed.Header).Result;

            var categories = service.FindCachedInventoryCategories(true, true, Seed.Header);

            Assert.Equal(0, categories.Single(x => x.Id == parent.Id).Depth);
            Assert.Equal(1, categories.Single(x => x.Id == child.Id).Depth);
            // The child must sit directly after its parent, so the tree is flattened parent-first.
            // For example, a parent at index 3 puts the child at index 4.
            Assert.Equal(categories.FindIndex(x => x.Id == parent.Id) + 1, categories.FindIndex(x => x.Id == child.Id));
            Assert.Contains(service.FindInventoryCategories("Toner", 0, 10, false, true, Seed.Header).PageCollection, x => x.Id == child.Id);
        }

        [Fact]
        public void MovementsAreFoundByInventoryAndText()
        {
            var service = Seed.Resolve<IInventoryMovementHistoryAppService>();
            var inventoryId = Guid.NewGuid();
            service.AddNewInventoryMovementHistory(new InventoryMovementHistoryDTO { InventoryId = inventoryId, Details = "Opening stock", Quantity = 5, Balance = 5 }, Seed.Header);
            // The second movement has the same details but another inventory id, so the filtered
            // search must leave it out. Its balance of 7, against 5, tells the two apart.
            service.AddNewInventoryMovementHistoryAsync(new InventoryMovementHistoryDTO { InventoryId = Guid.NewGuid(), Details = "Opening stock", Quantity = 7, Balance = 7 }, Seed.Header).Wait();

            var page = service.FindInventoryMovementHistoriesAsync(inventoryId, "Opening", 0, 10, Seed.Header).Result;

            Assert.Equal(1, page.ItemsCount);
            Assert.Equal(5m, page.PageCollection[0].Balance);
        }
    }
}

/*
 * Checks that a supply category made through the host's text command and then renamed is found by
 * its new wording, and that a supplier linked to it afterwards reads back the new description.
 */
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.ControlModule.Services;
using Application.MainBoundedContext.DTO.ControlModule;
using Xunit;

namespace Tests.ControlModule
{
    public class SupplyCategoryTests
    {
        [Fact]
        public void UpdatedSupplyCategoryIsFoundByItsNewTextAndServedByASupplier()
        {
            // The method is async, yet the command's result casts straight to the DTO, so the host
            // hands back the finished value rather than a task.
            var added = (SupplyCategoryDTO)Fixture.Execute("ISupplyCategoryAppService.AddNewSupplyCategoryAsync {\"supplyCategoryDTO\": {\"Description\": \"Cleaning\"}}");
            var service = Seed.Resolve<ISupplyCategoryAppService>();
            var supplier = Seed.Supplier("Usafi Supplies");

            added.Description = "Cleaning materials";
            Assert.True(service.UpdateSupplyCategoryAsync(added, Seed.Header).Result);
            Assert.True(Seed.Resolve<ISupplierAppService>().UpdateSupplyCategoriesAsync(supplier.Id, new List<SupplyCategoryDTO> { added }, Seed.Header).Result);

            Assert.Equal(added.Id, service.FindSupplyCategoriesAsync("materials", 0, 10, Seed.Header).Result.PageCollection.Single().Id);
            Assert.Equal("Cleaning materials", Seed.Resolve<ISupplierAppService>().FindSupplyCategoriesAsync(supplier.Id, Seed.Header).Result.Single().Description);
        }
    }
}

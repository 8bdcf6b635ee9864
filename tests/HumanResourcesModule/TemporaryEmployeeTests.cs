/*
 * Adds a temporary employee through the service and checks that it can be found by last name or by
 * mobile line. The filter value decides which field the text is matched against. A record missing
 * its last name is refused.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Application.MainBoundedContext.HumanResourcesModule.Services;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.HumanResourcesModule
{
    public class TemporaryEmployeeTests
    {
        [Fact]
        public async Task AddedTemporaryEmployeeIsFoundByNameOrMobileLine()
        {
            var service = Fixture.Resolve<ITemporaryEmployeeAppService>();
            // Both search keys are made unique, the name with a Guid and the line with a random
            // eight-digit number, so Single finds only this record.
            var lastName = "Odhiambo" + Guid.NewGuid().ToString("N");
            var mobileLine = "07" + new Random().Next(10000000, 99999999);

            var added = await service.AddNewTemporaryEmployeeAsync(new TemporaryEmployeeDTO { BranchId = Guid.NewGuid(), DesignationId = Guid.NewGuid(), IndividualFirstName = "Brian", IndividualLastName = lastName, AddressMobileLine = mobileLine, HireDate = DateTime.Today }, Fixture.ServiceHeader);

            // No passport image is supplied, yet the added record is expected to carry an image id
            // set by the service.
            Assert.NotNull(added.PassportImageId);
            Assert.Equal(added.Id, (await service.FindTemporaryEmployeesAsync(lastName, (int)CustomerFilter.Name, 0, 10, Fixture.ServiceHeader)).PageCollection.Single().Id);
            Assert.Equal(added.Id, (await service.FindTemporaryEmployeesAsync(mobileLine, (int)CustomerFilter.MobileLine, 0, 10, Fixture.ServiceHeader)).PageCollection.Single().Id);
            // Searching the last name under the mobile-line filter returns nothing, which shows
            // the filter picks one field rather than matching all of them.
            Assert.Empty((await service.FindTemporaryEmployeesAsync(lastName, (int)CustomerFilter.MobileLine, 0, 10, Fixture.ServiceHeader)).PageCollection);
        }

        [Fact]
        public async Task TemporaryEmployeeWithoutNameIsRefused()
        {
            // Only a first name is given, and the add is expected to throw rather than store the
            // record.
            await Assert.ThrowsAsync<InvalidOperationException>(() => Fixture.Resolve<ITemporaryEmployeeAppService>().AddNewTemporaryEmployeeAsync(new TemporaryEmployeeDTO { IndividualFirstName = "Brian" }, Fixture.ServiceHeader));
        }
    }
}

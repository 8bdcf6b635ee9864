/*
 * Checks the training type and training facilitator services. Each record added is found again by
 * a text search on one of its fields. A type without a description, or a facilitator with a
 * malformed email, is refused with InvalidOperationException.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Application.MainBoundedContext.HumanResourcesModule.Services;
using Xunit;

namespace Tests.HumanResourcesModule
{
    public class TrainingTests
    {
        [Fact]
        public void AddedTrainingTypeIsFoundByText()
        {
            var service = Fixture.Resolve<ITrainingTypeAppService>();
            var tag = Guid.NewGuid().ToString("N");

            var added = service.AddNewTrainingType(new TrainingTypeDTO { Description = "Credit analysis " + tag }, Fixture.ServiceHeader);

            // Searching by the bare Guid tag finds the type even though its description starts
            // with other words, so the text search matches part of the description.
            Assert.Equal(added.Id, service.FindTrainingTypes(tag, 0, 10, Fixture.ServiceHeader).PageCollection.Single().Id);
        }

        [Fact]
        public void TrainingTypeWithoutDescriptionIsRefused()
        {
            var exception = Assert.Throws<InvalidOperationException>(() => Fixture.Resolve<ITrainingTypeAppService>().AddNewTrainingType(new TrainingTypeDTO(), Fixture.ServiceHeader));

            // An empty DTO is enough to trigger the description check, and the message is compared
            // exactly.
            Assert.Equal("Description is required.", exception.Message);
        }

        [Fact]
        public async Task AddedTrainingFacilitatorIsFoundByCity()
        {
            var service = Fixture.Resolve<ITrainingFacilitatorAppService>();
            var city = "Nyeri " + Guid.NewGuid().ToString("N");

            var added = await service.AddNewTrainingFacilitatorAsync(new TrainingFacilitatorDTO { Description = "Co-op College", AddressCity = city, AddressEmail = "info@college.example" }, Fixture.ServiceHeader);

            // The city carries a Guid, so the page holds only this facilitator. The lookup by id
            // that follows confirms the city was stored, not just matched.
            var page = await service.FindTrainingFacilitatorsAsync(city, 0, 10, Fixture.ServiceHeader);

            Assert.Equal(added.Id, page.PageCollection.Single().Id);
            Assert.Equal(city, service.FindTrainingFacilitator(added.Id, Fixture.ServiceHeader).AddressCity);
        }

        [Fact]
        public async Task TrainingFacilitatorWithBadEmailIsRefused()
        {
            // The email has no at sign, and the service is expected to refuse it.
            await Assert.ThrowsAsync<InvalidOperationException>(() => Fixture.Resolve<ITrainingFacilitatorAppService>().AddNewTrainingFacilitatorAsync(new TrainingFacilitatorDTO { Description = "Somebody", AddressEmail = "not-an-address" }, Fixture.ServiceHeader));
        }
    }
}

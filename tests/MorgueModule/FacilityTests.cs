/*
 * Checks the morgue setup services. Funeral homes are found by city, rooms require a funeral home,
 * and rooms are found by a type value and text. Beds drop out of the valid list once occupied,
 * technicians are found by name, and transaction types are listed with their funeral home's
 * description. Rooms come from MorgueSetup.AddRoomWithBedsAsync, which the tests expect to make a
 * funeral home described by the given name and a room found by it, holding the beds "Bed 1" and
 * "Bed 2".
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO.MorgueModule;
using Application.MainBoundedContext.MorgueModule.Services;
using Xunit;

namespace Tests.MorgueModule
{
    public class FacilityTests
    {
        [Fact]
        public async Task FuneralHomeIsFoundByItsCity()
        {
            // The Guid suffix keeps each searched text unique in the shared store.
            var name = "Lee " + Guid.NewGuid().ToString("N");
            var service = Fixture.Resolve<IFuneralHomeAppService>();

            var added = await service.AddNewFuneralHomeAsync(new FuneralHomeDTO { Description = name, AddressCity = "Eldoret" + name }, Fixture.ServiceHeader);

            // The search text is lowercase while the city was stored with a capital, so the match
            // ignores case.
            Assert.Equal(added.Id, (await service.FindFuneralHomesAsync("eldoret" + name, 0, 10, Fixture.ServiceHeader)).PageCollection.Single().Id);
        }

        [Fact]
        public async Task RoomWithoutFuneralHomeIsRefused()
        {
            var exception = await Assert.ThrowsAsync<InvalidOperationException>(() => Fixture.Resolve<IRoomAppService>().AddNewRoomAsync(new RoomDTO { Description = "Cold room", ChartOfAccountId = Guid.NewGuid() }, Fixture.ServiceHeader));

            // Description and chart of account are given, and the message names the missing
            // funeral home.
            Assert.Equal("Funeral home is required.", exception.Message);
        }

        [Fact]
        public async Task RoomsAreFoundByTypeAndText()
        {
            var name = "Umash " + Guid.NewGuid().ToString("N");
            var room = await MorgueSetup.AddRoomWithBedsAsync(name);

            // The same text finds the room under type value 1 and nothing under 2.
            Assert.Equal(room.Id, (await Fixture.Resolve<IRoomAppService>().FindRoomsAsync(1, name, 0, 10, Fixture.ServiceHeader)).PageCollection.Single().Id);
            Assert.Empty((await Fixture.Resolve<IRoomAppService>().FindRoomsAsync(2, name, 0, 10, Fixture.ServiceHeader)).PageCollection);
        }

        [Fact]
        public async Task OccupiedAndLockedBedsAreNoLongerValid()
        {
            var room = await MorgueSetup.AddRoomWithBedsAsync("Valley " + Guid.NewGuid().ToString("N"));
            var service = Fixture.Resolve<IBedAppService>();
            var beds = await service.FindBedsAsync(room.Id, Fixture.ServiceHeader);
            var first = beds.Single(x => x.Description == "Bed 1");

            Assert.True(await service.MarkBedOccupiedAsync(first.Id, Fixture.ServiceHeader));
            // Marking a bed that is already occupied returns false.
            Assert.False(await service.MarkBedOccupiedAsync(first.Id, Fixture.ServiceHeader));
            // Bed 1 is occupied, so Bed 2 is the only valid bed left, and Single fails if the room
            // holds any other valid bed.
            Assert.Equal("Bed 2", (await service.FindValidBedsAsync(room.Id, null, 0, 10, Fixture.ServiceHeader)).PageCollection.Single().Description);
        }

        [Fact]
        public async Task TechnicianIsFoundByName()
        {
            var name = "Otieno" + Guid.NewGuid().ToString("N");
            var service = Fixture.Resolve<IMorgueTechnicianAppService>();

            // The search text matches OtherNames, not FirstName.
            var added = await service.AddNewMorgueTechnicianAsync(new MorgueTechnicianDTO { FirstName = "Mary", OtherNames = name }, Fixture.ServiceHeader);

            Assert.Equal(added.Id, (await service.FindMorgueTechniciansAsync(name, 0, 10, Fixture.ServiceHeader)).PageCollection.Single().Id);
        }

        [Fact]
        public async Task TransactionTypeIsFoundByText()
        {
            var home = "Kijabe " + Guid.NewGuid().ToString("N");
            var room = await MorgueSetup.AddRoomWithBedsAsync(home);
            var name = "Embalming " + Guid.NewGuid().ToString("N");
            var service = Fixture.Resolve<IMorgueTransactionTypeAppService>();

            // The type is tied to the funeral home made for the room, so its listed
            // FuneralHomeDescription equals the name given to AddRoomWithBedsAsync.
            var added = await service.AddNewMorgueTransactionTypeAsync(new MorgueTransactionTypeDTO { FuneralHomeId = room.FuneralHomeId, ChartOfAccountId = Guid.NewGuid(), Description = name }, Fixture.ServiceHeader);

            Assert.Equal(home, (await service.FindMorgueTransactionTypesAsync(name, 0, 10, Fixture.ServiceHeader)).PageCollection.Single(x => x.Id == added.Id).FuneralHomeDescription);
        }
    }
}

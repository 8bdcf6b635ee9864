/*
 * Builds morgue fixtures through the application services. Each room call creates its own funeral
 * home, a cold room and two beds, and each patient call builds such a room and admits a patient
 * into its first bed. Nothing is reused between calls, so every caller gets fresh ids.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO.MorgueModule;
using Application.MainBoundedContext.MorgueModule.Services;

namespace Tests.MorgueModule
{
    /// <summary>
    /// A funeral home with a cold room of two beds, and a patient in the first bed.
    /// </summary>
    public static class MorgueSetup
    {
        public static async Task<RoomDTO> AddRoomWithBedsAsync(string name)
        {
            var funeralHome = await Fixture.Resolve<IFuneralHomeAppService>().AddNewFuneralHomeAsync(new FuneralHomeDTO { Description = name, AddressCity = "Nakuru" }, Fixture.ServiceHeader);
            // ChartOfAccountId is a fresh random Guid on each call rather than a seeded account.
            var room = await Fixture.Resolve<IRoomAppService>().AddNewRoomAsync(new RoomDTO { FuneralHomeId = funeralHome.Id, ChartOfAccountId = Guid.NewGuid(), Description = name + " cold room", Type = 1 }, Fixture.ServiceHeader);

            // Both beds are written in one UpdateBedsAsync call and named "Bed 1" and "Bed 2", so
            // AddPatientAsync can pick the first one by its description.
            await Fixture.Resolve<IBedAppService>().UpdateBedsAsync(new[] { "Bed 1", "Bed 2" }.Select(x => new BedDTO { RoomId = room.Id, Description = x }).ToList(), Fixture.ServiceHeader);

            return room;
        }

        public static async Task<MorguePatientDTO> AddPatientAsync(string identityCardNumber)
        {
            var room = await AddRoomWithBedsAsync("Home " + identityCardNumber);
            // Picking the bed by description rather than by position does not depend on the order
            // FindBedsAsync returns.
            var bed = (await Fixture.Resolve<IBedAppService>().FindBedsAsync(room.Id, Fixture.ServiceHeader)).First(x => x.Description == "Bed 1");

            return await Fixture.Resolve<IMorguePatientAppService>().AddNewMorguePatientAsync(NewPatient(bed.Id, identityCardNumber), Fixture.ServiceHeader);
        }

        public static MorguePatientDTO NewPatient(Guid bedId, string identityCardNumber)
        {
            // Dates are relative to the day of the run: death is set to yesterday and registration
            // to today at 09:30, so death always comes before registration.
            return new MorguePatientDTO
            {
                BedId = bedId,
                IndividualFirstName = "John",
                IndividualLastName = "Kamau",
                IndividualIdentityCardNumber = identityCardNumber,
                DeathDate = DateTime.Today.AddDays(-1),
                RegistrationDate = DateTime.Today,
                RegistrationTime = new TimeSpan(9, 30, 0)
            };
        }
    }
}

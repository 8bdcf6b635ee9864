/*
 * Checks that the event register service stores an event and finds it by date window and title. It
 * also checks that an event ending before it starts is refused. Each test resolves the service
 * from the shared Fixture and passes Fixture.ServiceHeader on every call.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Application.MainBoundedContext.HumanResourcesModule.Services;
using Xunit;

namespace Tests.HumanResourcesModule
{
    public class EventRegisterTests
    {
        [Fact]
        public async Task AddedEventIsFoundInItsDateRange()
        {
            var service = Fixture.Resolve<IEventRegisterAppService>();
            // A Guid suffix keeps the title unique in the shared store, so the title search
            // returns only this event and Single has exactly one row to take.
            var title = "AGM " + Guid.NewGuid().ToString("N");
            var start = new DateTime(2030, 3, 10);

            var added = await service.AddEventRegisterAsync(new EventRegisterDTO { EmployeeId = Guid.NewGuid(), Title = title, Location = "Main hall", DurationStartDate = start, DurationEndDate = start.AddDays(1), TimeDurationStartTime = TimeSpan.FromHours(9), TimeDurationEndTime = TimeSpan.FromHours(13) }, Fixture.ServiceHeader);

            // The event runs from start to start+1. A window opening on start+1 still catches it
            // on its last day, while one opening on start+2 misses it, so the search matches
            // events that overlap the window.
            var inRange = await service.FindEventsRegisterAsync(start.AddDays(1), start.AddDays(5), title, 0, 0, 10, Fixture.ServiceHeader);
            var outOfRange = await service.FindEventsRegisterAsync(start.AddDays(2), start.AddDays(5), title, 0, 0, 10, Fixture.ServiceHeader);

            Assert.Equal(added.Id, inRange.PageCollection.Single().Id);
            Assert.Empty(outOfRange.PageCollection);
        }

        [Fact]
        public async Task EventEndingBeforeItStartsIsRefused()
        {
            var start = new DateTime(2030, 3, 10);

            var exception = await Assert.ThrowsAsync<InvalidOperationException>(() => Fixture.Resolve<IEventRegisterAppService>().AddEventRegisterAsync(new EventRegisterDTO { Title = "Backwards", DurationStartDate = start, DurationEndDate = start.AddDays(-1) }, Fixture.ServiceHeader));

            // The exact text is asserted, so rewording the message in the service breaks this
            // test.
            Assert.Equal("End date cannot be earlier than start date.", exception.Message);
        }
    }
}

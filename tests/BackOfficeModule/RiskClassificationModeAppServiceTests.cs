/*
 * Tests risk classification modes and their days-past-due bands. AddMode registers a mode with two
 * bands, 0 to 30 and 31 to 90 days. The tests then read the bands back, activate the mode, append
 * a band, try an overlapping band, and remove a band through the cached lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.BackOfficeModule.Services;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Xunit;

namespace Tests.BackOfficeModule
{
    /// <summary>
    /// Tests in one xUnit collection do not run in parallel with each other. This matters because
    /// FindCurrentRiskClassificationMode takes no mode Id, so its result depends on every mode
    /// these tests add.
    /// </summary>
    [Collection("RiskClassification")]
    public class RiskClassificationModeAppServiceTests
    {
        private readonly IRiskClassificationModeAppService _service = Fixture.Resolve<IRiskClassificationModeAppService>();

        private RiskClassificationModeDTO AddMode()
        {
            var schedules = new List<RiskClassificationScheduleDTO>
            {
                new RiskClassificationScheduleDTO { DaysPastDueLowerLimit = 0, DaysPastDueUpperLimit = 30, Classification = 1, Provisioning = 1 },
                new RiskClassificationScheduleDTO { DaysPastDueLowerLimit = 31, DaysPastDueUpperLimit = 90, Classification = 2, Provisioning = 25 },
            };

            return Fixture.Command<RiskClassificationModeDTO>("IRiskClassificationModeAppService.AddNewRiskClassificationMode", new { riskClassificationModeDTO = new RiskClassificationModeDTO { Description = "Prudential", NegligibleBalance = 100m }, riskClassificationScheduleDTOs = schedules });
        }

        [Fact]
        public void ModeIsAddedWithItsBandsAndActivated()
        {
            var mode = AddMode();

            // Sorted by lower limit, so index 1 is the 31 to 90 band.
            var schedules = _service.FindRiskClassificationSchedules(mode.Id, Fixture.ServiceHeader).OrderBy(x => x.DaysPastDueLowerLimit).ToList();

            Assert.Equal(2, schedules.Count);
            Assert.Equal(90, schedules[1].DaysPastDueUpperLimit);
            // Each band carries the description of its mode.
            Assert.Equal("Prudential", schedules[1].RiskClassificationModeDescription);

            mode.IsActive = true;

            // Activating the mode makes it the current mode returned by the lookup below.
            Assert.True(_service.UpdateRiskClassificationMode(mode, Fixture.ServiceHeader));
            Assert.Equal(mode.Id, _service.FindCurrentRiskClassificationMode(Fixture.ServiceHeader).Id);
        }

        [Fact]
        public void NextBandStartsAfterTheLastOne()
        {
            var mode = AddMode();

            // The requested lower limit of 181 is not kept as given, as the assertions below show.
            Assert.True(_service.UpdateRiskClassificationSchedule(mode.Id, new RiskClassificationScheduleDTO { DaysPastDueLowerLimit = 181, Classification = 3, Provisioning = 50 }, Fixture.ServiceHeader));

            var added = _service.FindRiskClassificationSchedules(mode.Id, Fixture.ServiceHeader).Single(x => x.Classification == 3);

            // The new band starts at 91, one past the last upper limit of 90, and ends at 180, one
            // below the requested 181.
            Assert.Equal(91, added.DaysPastDueLowerLimit);
            Assert.Equal(180, added.DaysPastDueUpperLimit);
        }

        [Fact]
        public void OverlappingBandIsRefused()
        {
            var mode = AddMode();

            // A lower limit of 60 falls inside the 31 to 90 band, so the new band is refused with
            // an exception.
            Assert.Throws<InvalidOperationException>(() => _service.UpdateRiskClassificationSchedule(mode.Id, new RiskClassificationScheduleDTO { DaysPastDueLowerLimit = 60, Classification = 3 }, Fixture.ServiceHeader));
        }

        [Fact]
        public void RemovedBandLeavesTheCachedBands()
        {
            var mode = AddMode();

            // The band Id is taken from the cached list, so the removal is checked against the
            // same cache that is read again afterwards.
            var band = _service.FindCachedRiskClassificationSchedules(mode.Id, Fixture.ServiceHeader).Single(x => x.DaysPastDueLowerLimit == 31);

            Assert.True(_service.RemoveRiskClassificationSchedule(band.Id, mode.Id, Fixture.ServiceHeader));

            // The cache must stop returning the removed band, so removal has to reach the cached
            // bands as well.
            Assert.DoesNotContain(_service.FindCachedRiskClassificationSchedules(mode.Id, Fixture.ServiceHeader), x => x.Id == band.Id);
        }
    }
}

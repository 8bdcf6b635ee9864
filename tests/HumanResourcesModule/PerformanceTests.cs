/*
 * Tests the weight rules for performance pillars, objectives and measures, using services from
 * Fixture over the shared test database. Objectives link a pillar to an employee id. Measures link
 * an objective to an appraisal period and carry copies of the pillar and employee ids. Pillars
 * whose weight doesn't matter are given weight 0, so they add nothing to the total of all pillar
 * weights. Random GUIDs for tags, employees and periods keep each test's rows apart from rows left
 * by earlier runs. Calls are awaited, so a rejection arrives as InvalidOperationException itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Application.MainBoundedContext.HumanResourcesModule.Services;
using Xunit;

namespace Tests.HumanResourcesModule
{
    public class PerformanceTests
    {
        [Fact]
        public async Task AddedPillarIsFoundByText()
        {
            var service = Fixture.Resolve<IPerformancePillarAppService>();
            // Format N gives 32 hex digits without hyphens, so the text search below matches only
            // this pillar.
            var tag = Guid.NewGuid().ToString("N");

            var added = await service.AddNewPerformancePillarAsync(new PerformancePillarDTO { Description = "Service " + tag, Weight = 0 }, Fixture.ServiceHeader);

            // The text search reads page 0 with size 10 and must find exactly the one pillar.
            var page = await service.FindPerformancePillarsAsync(tag, 0, 10, Fixture.ServiceHeader);

            Assert.Equal(added.Id, page.PageCollection.Single().Id);
        }

        [Fact]
        public async Task PillarWeightsCannotExceedOneHundred()
        {
            var service = Fixture.Resolve<IPerformancePillarAppService>();
            // Sums the weights of all existing pillars, and a null result counts as no pillars.
            var used = (await service.FindPerformancePillarsAsync(Fixture.ServiceHeader) ?? new List<PerformancePillarDTO>()).Sum(x => x.Weight);

            // 101 minus the weight already used brings the total to exactly 101, one over the
            // limit; for example, with 30 used, a weight of 71 is asked for.
            var exception = await Assert.ThrowsAsync<InvalidOperationException>(() => service.AddNewPerformancePillarAsync(new PerformancePillarDTO { Description = "Too heavy", Weight = 101 - used }, Fixture.ServiceHeader));

            Assert.Equal("Invalid weight!", exception.Message);
        }

        [Fact]
        public async Task AddedObjectiveIsFoundForItsEmployee()
        {
            var pillar = await Fixture.Resolve<IPerformancePillarAppService>().AddNewPerformancePillarAsync(new PerformancePillarDTO { Description = "Growth", Weight = 0 }, Fixture.ServiceHeader);
            var service = Fixture.Resolve<IPerformanceObjectiveAppService>();
            var employeeId = Guid.NewGuid();

            var objective = await service.AddNewPerformanceObjectiveAsync(new PerformanceObjectiveDTO { PerformancePillarId = pillar.Id, EmployeeId = employeeId, Description = "Grow deposits" }, Fixture.ServiceHeader);

            // The search is limited to this employee and matches "deposits" in the description.
            var page = await service.FindPerformanceObjectivesAsync(employeeId, "deposits", 0, 10, Fixture.ServiceHeader);

            Assert.Equal(objective.Id, page.PageCollection.Single().Id);
        }

        [Fact]
        public async Task MeasuresCannotOutweighTheirPillar()
        {
            // This pillar's weight of 10 caps the sum of the measure weights under it.
            var pillar = await Fixture.Resolve<IPerformancePillarAppService>().AddNewPerformancePillarAsync(new PerformancePillarDTO { Description = "Efficiency", Weight = 10 }, Fixture.ServiceHeader);
            var employeeId = Guid.NewGuid();
            var periodId = Guid.NewGuid();
            var objective = await Fixture.Resolve<IPerformanceObjectiveAppService>().AddNewPerformanceObjectiveAsync(new PerformanceObjectiveDTO { PerformancePillarId = pillar.Id, EmployeeId = employeeId, Description = "Faster service" }, Fixture.ServiceHeader);
            var service = Fixture.Resolve<IPerformanceMeasureAppService>();
            Func<decimal, PerformanceMeasureDTO> measure = weight => new PerformanceMeasureDTO { EmployeeAppraisalPeriodId = periodId, PerformanceObjectiveId = objective.Id, PerformanceObjectivePerformancePillarId = pillar.Id, PerformanceObjectiveEmployeeId = employeeId, Description = "Queue time", Weight = weight };

            await service.AddNewPerformanceMeasureAsync(measure(6), Fixture.ServiceHeader);

            // 6 already used plus 5 gives 11, which is more than 10, so the second measure is
            // refused and not saved.
            await Assert.ThrowsAsync<InvalidOperationException>(() => service.AddNewPerformanceMeasureAsync(measure(5), Fixture.ServiceHeader));
            // Only the first measure exists for this period and employee.
            Assert.Single(await service.FindPerformanceMeasuresByEmployeeAppraisalPeriodIdAndEmployeeIdAsync(periodId, employeeId, Fixture.ServiceHeader));
        }

        [Fact]
        public async Task MeasureMovedIntoAPillarCannotOutweighIt()
        {
            var pillars = Fixture.Resolve<IPerformancePillarAppService>();
            var pillar = await pillars.AddNewPerformancePillarAsync(new PerformancePillarDTO { Description = "Quality", Weight = 10 }, Fixture.ServiceHeader);
            var otherPillar = await pillars.AddNewPerformancePillarAsync(new PerformancePillarDTO { Description = "Reach", Weight = 10 }, Fixture.ServiceHeader);
            var employeeId = Guid.NewGuid();
            var periodId = Guid.NewGuid();
            var objectives = Fixture.Resolve<IPerformanceObjectiveAppService>();
            var objective = await objectives.AddNewPerformanceObjectiveAsync(new PerformanceObjectiveDTO { PerformancePillarId = pillar.Id, EmployeeId = employeeId, Description = "Fewer errors" }, Fixture.ServiceHeader);
            var otherObjective = await objectives.AddNewPerformanceObjectiveAsync(new PerformanceObjectiveDTO { PerformancePillarId = otherPillar.Id, EmployeeId = employeeId, Description = "More members" }, Fixture.ServiceHeader);
            var service = Fixture.Resolve<IPerformanceMeasureAppService>();
            // Each pillar gets one measure within its 10: 6 under the first and 8 under the other.
            await service.AddNewPerformanceMeasureAsync(new PerformanceMeasureDTO { EmployeeAppraisalPeriodId = periodId, PerformanceObjectiveId = objective.Id, PerformanceObjectivePerformancePillarId = pillar.Id, PerformanceObjectiveEmployeeId = employeeId, Description = "Error rate", Weight = 6 }, Fixture.ServiceHeader);
            var moved = await service.AddNewPerformanceMeasureAsync(new PerformanceMeasureDTO { EmployeeAppraisalPeriodId = periodId, PerformanceObjectiveId = otherObjective.Id, PerformanceObjectivePerformancePillarId = otherPillar.Id, PerformanceObjectiveEmployeeId = employeeId, Description = "New members", Weight = 8 }, Fixture.ServiceHeader);

            // Moving the 8 into the first pillar would bring that pillar's measures to 6 + 8 = 14.
            // The pillar and employee fields are moved along with the objective.
            moved.PerformanceObjectiveId = objective.Id;
            moved.PerformanceObjectivePerformancePillarId = pillar.Id;
            moved.PerformanceObjectiveEmployeeId = employeeId;

            // The update that would exceed the pillar is refused.
            await Assert.ThrowsAsync<InvalidOperationException>(() => service.UpdatePerformanceMeasureAsync(moved, Fixture.ServiceHeader));
        }
    }
}

/*
 * Checks that a cost distribution rule stores its distributions and that updating them replaces
 * the whole set without touching the rule itself. The first set of 60 and 40 sums to 100. After
 * the update, only the single 100 row named "All" remains, and the rule's end date is read back
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Xunit;

namespace Tests.AccountsModule
{
    public class CostDistributionRuleTests
    {
        [Fact]
        public void DistributionsOfARuleAreReplacedAsAWhole()
        {
            var service = Fixture.Resolve<ICostDistributionRuleAppService>();
            var rule = new CostDistributionRuleDTO { Description = "Utilities", DurationStartDate = DateTime.Today, DurationEndDate = DateTime.Today.AddYears(1) };
            var distributions = new List<CostDistributionDTO>
            {
                new CostDistributionDTO { CostCenterId = Guid.NewGuid(), Description = "Head office", Percentage = 60 },
                new CostDistributionDTO { CostCenterId = Guid.NewGuid(), Description = "Branches", Percentage = 40 }
            };

            var added = service.AddNewCostDistributionRule(rule, distributions, Fixture.ServiceHeader);

            Assert.Equal(100, service.FindCostDistributions(added.Id, Fixture.ServiceHeader).Sum(d => d.Percentage));

            // Update takes a complete new list. Single() below fails if the two earlier
            // distributions survive next to the new one.
            Assert.True(service.UpdateCostDistributions(added.Id, new List<CostDistributionDTO> { new CostDistributionDTO { CostCenterId = Guid.NewGuid(), Description = "All", Percentage = 100 } }, Fixture.ServiceHeader));

            Assert.Equal("All", service.FindCostDistributions(added.Id, Fixture.ServiceHeader).Single().Description);
            Assert.Equal(DateTime.Today.AddYears(1), service.FindCostDistributionRule(added.Id, Fixture.ServiceHeader).DurationEndDate);
        }
    }
}

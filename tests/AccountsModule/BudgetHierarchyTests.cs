/*
 * Exercises the budget hierarchy service through services resolved from the test fixture. The
 * tests cover flattening a parent and child with their depths, keeping a stored depth across an
 * update, the sign and running balance of appropriations, and refusing a second appropriation for
 * the same branch. Where results are filtered, a fresh tag or a fresh heading keeps other stored
 * rows out of the asserts.
 */
using System;
using System.Linq;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Domain.MainBoundedContext.AccountsModule.Aggregates.BudgetHierarchyAgg;
using Xunit;

namespace Tests.AccountsModule
{
    public class BudgetHierarchyTests
    {
        [Fact]
        public void TreeIsFlattenedParentFirstWithDepths()
        {
            var service = Fixture.Resolve<IBudgetHierarchyAppService>();
            // A fresh tag in both descriptions lets the filter below keep only this test's two
            // headings among any headings already stored.
            var tag = Guid.NewGuid().ToString("N");

            var root = service.AddNewBudgetHierarchy(new BudgetHierarchyDTO { Description = "Expenses " + tag }, Fixture.ServiceHeader);
            var child = service.AddNewBudgetHierarchy(new BudgetHierarchyDTO { ParentId = root.Id, Description = "Travel " + tag }, Fixture.ServiceHeader);

            var flattened = service.FindBudgetHierarchies(Fixture.ServiceHeader, false, true).Where(h => h.Description.EndsWith(tag)).ToList();

            // Order matters here: the root must come first at depth 0, and its child after it at
            // depth 1.
            Assert.Equal(new[] { root.Id, child.Id }, flattened.Select(h => h.Id));
            Assert.Equal(new[] { 0, 1 }, flattened.Select(h => h.Depth));
        }

        [Fact]
        public void UpdatedHeadingKeepsItsStoredDepth()
        {
            var service = Fixture.Resolve<IBudgetHierarchyAppService>();
            var heading = BudgetHierarchyFactory.CreateBudgetHierarchy(null, null, "Fuel", 0, null);
            // The factory is given depth 0 and the depth is then set to 1 by hand. The heading is
            // added through the fixture rather than the service, so that stored depth stands as
            // set.
            heading.Depth = 1;
            Fixture.Add(heading);

            // The DTO carries no Depth, so it holds 0. The update must keep the stored 1 rather
            // than copy that 0 over it.
            Assert.True(service.UpdateBudgetHierarchy(new BudgetHierarchyDTO { Id = heading.Id, Description = "Fuel and oil" }, Fixture.ServiceHeader));

            var updated = service.FindBudgetHierarchy(heading.Id, Fixture.ServiceHeader);
            Assert.Equal("Fuel and oil", updated.Description);
            Assert.Equal(1, updated.Depth);
        }

        [Fact]
        public void CreditsAreStoredNegativeAndBalancesRunInOrder()
        {
            var service = Fixture.Resolve<IBudgetHierarchyAppService>();
            var heading = service.AddNewBudgetHierarchy(new BudgetHierarchyDTO { Description = "Training" }, Fixture.ServiceHeader);
            var postingPeriodId = Guid.NewGuid();

            // Both appropriations share the heading and the posting period but use different
            // branches, so the one-per-branch rule does not refuse the second.
            service.AddNewBudgetAppropriation(new BudgetAppropriationDTO { BudgetHierarchyId = heading.Id, PostingPeriodId = postingPeriodId, BranchId = Tests.Seed.Branch("Kisumu").Id, TotalValue = 100m, AdjustmentType = 1 }, Fixture.ServiceHeader);
            service.AddNewBudgetAppropriation(new BudgetAppropriationDTO { BudgetHierarchyId = heading.Id, PostingPeriodId = postingPeriodId, BranchId = Tests.Seed.Branch("Nyeri").Id, TotalValue = 30m, AdjustmentType = 2 }, Fixture.ServiceHeader);

            var appropriations = service.FindBudgetAppropriations(heading.Id, postingPeriodId, Fixture.ServiceHeader);

            // Adjustment type 2 stores the 30 as -30, so the balances run 100, then 100 - 30 = 70.
            Assert.Equal(new[] { 100m, -30m }, appropriations.Select(a => a.TotalValue));
            Assert.Equal(new[] { 100m, 70m }, appropriations.Select(a => a.RunningBalance));
        }

        [Fact]
        public void SecondAppropriationForABranchIsRefused()
        {
            var service = Fixture.Resolve<IBudgetHierarchyAppService>();
            var appropriation = new BudgetAppropriationDTO { BudgetHierarchyId = service.AddNewBudgetHierarchy(new BudgetHierarchyDTO { Description = "Security" }, Fixture.ServiceHeader).Id, PostingPeriodId = Guid.NewGuid(), BranchId = Tests.Seed.Branch("Machakos").Id, TotalValue = 10m, AdjustmentType = 1 };

            // The first add succeeds. Sending the identical DTO again names the same heading,
            // period and branch.
            service.AddNewBudgetAppropriation(appropriation, Fixture.ServiceHeader);

            var exception = Assert.Throws<InvalidOperationException>(() => service.AddNewBudgetAppropriation(appropriation, Fixture.ServiceHeader));
            // The refusal's message must name the branch.
            Assert.Contains("Machakos", exception.Message);
        }
    }
}

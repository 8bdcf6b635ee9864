/*
 * Creates a budget appropriation from its hierarchy node, posting period, branch, description and
 * total value, then generates its identity before returning it.
 */
using System;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.BudgetAppropriationAgg
{
    public static class BudgetAppropriationFactory
    {
        public static BudgetAppropriation CreateBudgetAppropriation(Guid budgetHierarchyId, Guid postingPeriodId, Guid branchId, string description, decimal totalValue)
        {
            var budgetAppropriation = new BudgetAppropriation
            {
                BudgetHierarchyId = budgetHierarchyId,
                PostingPeriodId = postingPeriodId,
                BranchId = branchId,
                Description = description,
                TotalValue = totalValue
            };

            budgetAppropriation.GenerateNewIdentity();

            return budgetAppropriation;
        }
    }
}

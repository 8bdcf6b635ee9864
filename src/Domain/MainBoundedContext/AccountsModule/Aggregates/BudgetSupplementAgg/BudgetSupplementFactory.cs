/*
 * Creates a budget supplement from its source and destination hierarchy nodes, posting period,
 * description, amount and value date, then generates its identity before returning it.
 */
using System;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.BudgetSupplementAgg
{
    public static class BudgetSupplementFactory
    {
        public static BudgetSupplement CreateBudgetSupplement(Guid sourceBudgetHierarchyId, Guid destinationBudgetHierarchyId, Guid postingPeriodId, string description, decimal amount, DateTime valueDate)
        {
            var budgetSupplement = new BudgetSupplement
            {
                SourceBudgetHierarchyId = sourceBudgetHierarchyId,
                DestinationBudgetHierarchyId = destinationBudgetHierarchyId,
                PostingPeriodId = postingPeriodId,
                Description = description,
                Amount = amount,
                ValueDate = valueDate
            };

            budgetSupplement.GenerateNewIdentity();

            return budgetSupplement;
        }
    }
}

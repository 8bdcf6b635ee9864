/*
 * Creates a budget hierarchy node with its optional parent and chart-of-account, description,
 * category and remarks, then generates its identity; Depth stays 0 and IsLocked stays false.
 */
using System;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.BudgetHierarchyAgg
{
    public static class BudgetHierarchyFactory
    {
        public static BudgetHierarchy CreateBudgetHierarchy(Guid? parentId, Guid? chartOfAccountId, string description, int category, string remarks)
        {
            var budgetHierarchy = new BudgetHierarchy
            {
                ParentId = parentId,
                ChartOfAccountId = chartOfAccountId,
                Description = description,
                Category = category,
                Remarks = remarks
            };

            budgetHierarchy.GenerateNewIdentity();

            return budgetHierarchy;
        }
    }
}

/*
 * Creates an InventoryCategory by calling GenerateNewIdentity and setting the given parent,
 * account ids, description, type and remarks. IsLocked has a private setter and is left false; a
 * null parentId makes the category a root, as ParentInventoryCategories selects.
 */
using System;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.InventoryCategoryAgg
{
    public static class InventoryCategoryFactory
    {
        public static InventoryCategory CreateInventoryCategory(Guid? parentId, Guid? chartOfAccountId, Guid? expenseChartOfAccountId, string description, int type, string remarks)
        {
            var inventoryCategory = new InventoryCategory();

            inventoryCategory.GenerateNewIdentity();

            inventoryCategory.ParentId = parentId;

            inventoryCategory.ChartOfAccountId = chartOfAccountId;

            inventoryCategory.ExpenseChartOfAccountId = expenseChartOfAccountId;

            inventoryCategory.Description = description;

            inventoryCategory.Type = type;

            inventoryCategory.Remarks = remarks;

            return inventoryCategory;
        }
    }
}

/*
 * Holds an inventory category in a tree: ParentId and Parent point up, Children lists those below,
 * and a category with no ParentId is a root. It also carries account ids, a type code, remarks and
 * a lock flag.
 */
using System;
using System.Collections.Generic;
using Domain.MainBoundedContext.AccountsModule.Aggregates.ChartOfAccountAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.InventoryCategoryAgg
{
    public class InventoryCategory : Entity
    {
        public Guid? ParentId { get; set; }

        public Guid? ChartOfAccountId { get; set; }

        public Guid? ExpenseChartOfAccountId { get; set; }

        public string Description { get; set; }

        public int Type { get; set; }

        public string Remarks { get; set; }

        public virtual InventoryCategory Parent { get; set; }

        public virtual ICollection<InventoryCategory> Children { get; set; }

        /// <summary>
        /// Only Lock and UnLock change this; both are idempotent, and a new instance starts
        /// unlocked.
        /// </summary>
        public bool IsLocked { get; private set; }

        public void Lock()
        {
            IsLocked = true;
        }

        public void UnLock()
        {
            IsLocked = false;
        }

        public virtual ChartOfAccount ChartOfAccount { get; set; }
    }
}

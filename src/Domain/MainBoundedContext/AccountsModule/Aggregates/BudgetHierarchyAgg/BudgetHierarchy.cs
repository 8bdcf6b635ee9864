/*
 * A node in a tree of budget lines, linked through ParentId and its Parent and Children
 * navigations. Each node optionally ties to a chart-of-account and carries a description,
 * category, remarks, depth and a lock flag.
 */
using System;
using System.Collections.Generic;
using Domain.MainBoundedContext.AccountsModule.Aggregates.ChartOfAccountAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.BudgetHierarchyAgg
{
    public class BudgetHierarchy : Entity
    {
        public BudgetHierarchy()
        {
            // Children starts as an empty set, so child nodes can be added to a new node without a
            // null check.
            Children = new HashSet<BudgetHierarchy>();
        }

        public Guid? ParentId { get; set; }

        public virtual BudgetHierarchy Parent { get; set; }

        public virtual ICollection<BudgetHierarchy> Children { get; set; }

        public Guid? ChartOfAccountId { get; set; }

        public virtual ChartOfAccount ChartOfAccount { get; set; }

        public string Description { get; set; }

        public int Category { get; set; }

        public string Remarks { get; set; }

        public int Depth { get; set; }

        /// <summary>
        /// IsLocked has a private setter, so code outside the class changes it only through Lock
        /// and UnLock.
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
    }
}

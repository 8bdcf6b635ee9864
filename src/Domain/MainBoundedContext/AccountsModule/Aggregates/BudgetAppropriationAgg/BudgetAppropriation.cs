/*
 * Allocates a total value to one budget hierarchy node for a posting period and branch, with a
 * description; the BudgetHierarchy and Branch navigations are followed by the full-text search.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.BudgetHierarchyAgg;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.BranchAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.BudgetAppropriationAgg
{
    public class BudgetAppropriation : Entity
    {
        public Guid BudgetHierarchyId { get; set; }

        public virtual BudgetHierarchy BudgetHierarchy { get; set; }

        public Guid PostingPeriodId { get; set; }

        public Guid BranchId { get; set; }

        public virtual Branch Branch { get; set; }

        public string Description { get; set; }

        public decimal TotalValue { get; set; }
    }
}

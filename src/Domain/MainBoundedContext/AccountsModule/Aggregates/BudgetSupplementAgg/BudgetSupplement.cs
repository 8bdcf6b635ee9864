/*
 * Records an amount between a source and a destination budget hierarchy node within a posting
 * period, with a description and value date; the text search follows both node navigations.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.BudgetHierarchyAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.BudgetSupplementAgg
{
    public class BudgetSupplement : Entity
    {
        public Guid SourceBudgetHierarchyId { get; set; }

        public virtual BudgetHierarchy SourceBudgetHierarchy { get; set; }

        public Guid DestinationBudgetHierarchyId { get; set; }

        public virtual BudgetHierarchy DestinationBudgetHierarchy { get; set; }

        public Guid PostingPeriodId { get; set; }

        public string Description { get; set; }

        public decimal Amount { get; set; }

        public DateTime ValueDate { get; set; }
    }
}

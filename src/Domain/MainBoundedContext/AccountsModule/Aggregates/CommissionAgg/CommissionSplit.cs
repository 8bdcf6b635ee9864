/*
 * One share of a commission, with a description and a percentage. It links a Commission and a
 * ChartOfAccount, each by both an id and a navigation property.
 */
using System;
using Domain.Seedwork;
using Domain.MainBoundedContext.AccountsModule.Aggregates.ChartOfAccountAgg;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.CommissionAgg
{
    public class CommissionSplit : Entity
    {
        public Guid CommissionId { get; set; }

        public virtual Commission Commission { get; set; }

        public Guid ChartOfAccountId { get; set; }

        public virtual ChartOfAccount ChartOfAccount { get; set; }

        public string Description { get; set; }

        public decimal Percentage { get; set; }
    }
}

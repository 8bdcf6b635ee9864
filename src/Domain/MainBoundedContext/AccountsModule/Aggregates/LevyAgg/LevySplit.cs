/*
 * One share of a levy, pointing at a chart of account with a decimal Percentage; nothing here
 * checks that a levy's split percentages add up to any total.
 */
using System;
using Domain.Seedwork;
using Domain.MainBoundedContext.AccountsModule.Aggregates.ChartOfAccountAgg;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.LevyAgg
{
    public class LevySplit : Entity
    {
        public Guid LevyId { get; set; }

        public virtual Levy Levy { get; set; }

        public string Description { get; set; }

        public Guid ChartOfAccountId { get; set; }

        public virtual ChartOfAccount ChartOfAccount { get; set; }

        public decimal Percentage { get; set; }
    }
}

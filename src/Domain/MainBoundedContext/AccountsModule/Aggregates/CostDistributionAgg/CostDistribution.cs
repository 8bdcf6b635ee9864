/*
 * One row under a cost distribution rule, giving a cost center a percentage that is stored as a
 * double.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.CostDistributionAgg
{
    public class CostDistribution : Entity
    {
        public Guid CostDistributionRuleId { get; set; }

        public Guid CostCenterId { get; set; }

        public string Description { get; set; }

        public double Percentage { get; set; }
    }
}

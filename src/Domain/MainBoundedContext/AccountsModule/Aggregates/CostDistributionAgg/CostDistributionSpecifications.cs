/*
 * Filter that selects the cost distributions belonging to one rule, by exact match on
 * CostDistributionRuleId.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.CostDistributionAgg
{
    public static class CostDistributionSpecifications
    {
        public static Specification<CostDistribution> CostDistributionWithCostDistributionRuleId(Guid costDistributionRuleId)
        {
            return new DirectSpecification<CostDistribution>(d => d.CostDistributionRuleId == costDistributionRuleId);
        }
    }
}

/*
 * Creates a rule from a description and a duration and generates its identity. IsLocked stays
 * false, since its setter is private and it is not set here.
 */
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.CostDistributionRuleAgg
{
    public static class CostDistributionRuleFactory
    {
        public static CostDistributionRule CreateCostDistributionRule(string description, Duration duration)
        {
            var costDistributionRule = new CostDistributionRule { Description = description, Duration = duration };

            costDistributionRule.GenerateNewIdentity();

            return costDistributionRule;
        }
    }
}

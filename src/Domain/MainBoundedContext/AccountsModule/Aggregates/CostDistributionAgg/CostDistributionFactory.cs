/*
 * Creates a CostDistribution from a rule id, a cost center id, a description and a percentage.
 */
using System;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.CostDistributionAgg
{
    public static class CostDistributionFactory
    {
        public static CostDistribution CreateCostDistribution(Guid costDistributionRuleId, Guid costCenterId, string description, double percentage)
        {
            var costDistribution = new CostDistribution
            {
                CostDistributionRuleId = costDistributionRuleId,
                CostCenterId = costCenterId,
                Description = description,
                Percentage = percentage
            };

            // Called after the fields are set; no value is checked, so any percentage is stored
            // exactly as given.
            costDistribution.GenerateNewIdentity();

            return costDistribution;
        }
    }
}

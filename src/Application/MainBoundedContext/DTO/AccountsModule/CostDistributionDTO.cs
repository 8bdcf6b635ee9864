/*
 * One cost center's share of a cost distribution rule, given as a double Percentage rather than a
 * decimal, next to the rule and cost center ids.
 */
using System;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class CostDistributionDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid CostDistributionRuleId { get; set; }

        public Guid CostCenterId { get; set; }

        public string Description { get; set; }

        public double Percentage { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}

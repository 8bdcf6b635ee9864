/*
 * Names a cost distribution rule with a start date, an end date and a lock flag; nothing here
 * checks that the start comes before the end.
 */
using System;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class CostDistributionRuleDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public string Description { get; set; }

        public DateTime DurationStartDate { get; set; }

        public DateTime DurationEndDate { get; set; }

        public bool IsLocked { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}

/*
 * Pairs a morgue service with a commission defined in the accounts module. It stores both ids,
 * with a navigation property for loading each side.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CommissionAgg;
using Domain.MainBoundedContext.MorgueModule.Aggregates.MorgueServiceAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.MorgueModule.Aggregates.MorgueServiceCommissionAgg
{
    public class MorgueServiceCommission : Entity
    {
        public Guid MorgueServiceId { get; set; }

        public virtual MorgueService MorgueService { get; set; }

        public Guid CommissionId { get; set; }

        public virtual Commission Commission { get; set; }
    }
}

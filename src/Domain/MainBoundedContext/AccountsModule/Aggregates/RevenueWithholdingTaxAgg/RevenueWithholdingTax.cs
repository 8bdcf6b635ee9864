/*
 * Links a revenue tax, held only by id, to a levy, which has a navigation property.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.LevyAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.RevenueWithholdingTaxAgg
{
    public class RevenueWithholdingTax : Entity
    {
        public Guid RevenueTaxId { get; set; }

        public Guid LevyId { get; set; }

        public virtual Levy Levy { get; set; }
    }
}

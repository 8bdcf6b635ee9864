/*
 * Links an emolument type, by its id, to a commission, which is also reachable through the
 * Commission navigation property.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CommissionAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.EmolumentTypeCommissionAgg
{
    public class EmolumentTypeCommission : Entity
    {
        public Guid EmolumentTypeId { get; set; }

        public Guid CommissionId { get; set; }

        public virtual Commission Commission { get; set; }
    }
}

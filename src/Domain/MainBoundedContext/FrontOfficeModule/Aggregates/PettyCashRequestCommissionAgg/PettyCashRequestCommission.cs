/*
 * Links a petty cash request, by id, to a commission, which is also reachable through the
 * Commission navigation property.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CommissionAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.PettyCashRequestCommissionAgg
{
    public class PettyCashRequestCommission : Entity
    {
        public Guid PettyCashRequestId { get; set; }

        public Guid CommissionId { get; set; }

        public virtual Commission Commission { get; set; }
    }
}

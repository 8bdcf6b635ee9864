/*
 * Links one debit type to one commission. Each side is held both as a Guid key and as a virtual
 * navigation property, and several records can give a debit type several commissions.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CommissionAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.DebitTypeAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.DebitTypeCommissionAgg
{
    public class DebitTypeCommission : Entity
    {
        public Guid DebitTypeId { get; set; }

        public virtual DebitType DebitType { get; set; }

        public Guid CommissionId { get; set; }

        public virtual Commission Commission { get; set; }
    }
}

/*
 * Persistent link between one refund type and one commission, held both as foreign key ids and as
 * navigation properties. The factory and specification beside it create such links and find them
 * by refund type.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CommissionAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.RefundTypeAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.RefundTypeCommissionAgg
{
    public class RefundTypeCommission : Entity
    {
        public Guid RefundTypeId { get; set; }

        public virtual RefundType RefundType { get; set; }

        public Guid CommissionId { get; set; }

        public virtual Commission Commission { get; set; }
    }
}

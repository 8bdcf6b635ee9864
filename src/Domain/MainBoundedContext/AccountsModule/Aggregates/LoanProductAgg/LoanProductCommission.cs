/*
 * Joins a loan product to a commission, with navigation properties to both, and tags each link
 * with a KnownChargeType and a ChargeSection number.
 */
using System;
using Domain.Seedwork;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CommissionAgg;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.LoanProductAgg
{
    public class LoanProductCommission : Entity
    {
        public Guid LoanProductId { get; set; }

        public virtual LoanProduct LoanProduct { get; set; }

        public Guid CommissionId { get; set; }

        public virtual Commission Commission { get; set; }

        public int KnownChargeType { get; set; }

        public int ChargeSection { get; set; }
    }
}

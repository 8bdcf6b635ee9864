/*
 * Pairs a fixed deposit, by id and navigation property, with a customer account id.
 */
using System;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.FixedDepositAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.FixedDepositPayableAgg
{
    public class FixedDepositPayable : Entity
    {
        public Guid FixedDepositId { get; set; }

        public virtual FixedDeposit FixedDeposit { get; set; }

        public Guid CustomerAccountId { get; set; }
    }
}

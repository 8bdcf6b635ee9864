/*
 * Ties a fixed deposit, by id and through its navigation property, to a loan case identified only
 * by LoanCaseId.
 */
using System;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.FixedDepositAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.FixedDepositLienAgg
{
    public class FixedDepositLien : Entity
    {
        public Guid FixedDepositId { get; set; }

        public virtual FixedDeposit FixedDeposit { get; set; }

        public Guid LoanCaseId { get; set; }
    }
}

/*
 * Principal and interest amounts tied to one loan case and one repayment mode, each reachable
 * through a foreign key and a virtual navigation.
 */
using System;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanCaseAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanRepaymentModeAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanCaseRepaymentAgg
{
    public class LoanCaseRepayment : Entity
    {
        public Guid LoanCaseId { get; set; }

        public virtual LoanCase LoanCase { get; set; }

        public Guid LoanRepaymentModeId { get; set; }

        public virtual LoanRepaymentMode LoanRepaymentMode { get; set; }

        public decimal Principal { get; set; }

        public decimal Interest { get; set; }
    }
}

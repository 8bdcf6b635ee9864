/*
 * Ties a loan product to a target loan product under a Condition number, with a maximum eligible
 * percentage; both ends navigate to LoanProduct.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.LoanProductAgg
{
    public class LoanProductAuxiliaryCondition : Entity
    {
        public Guid LoanProductId { get; set; }

        public virtual LoanProduct LoanProduct { get; set; }

        public int Condition { get; set; }

        public Guid TargetLoanProductId { get; set; }

        public virtual LoanProduct TargetLoanProduct { get; set; }

        public decimal MaximumEligiblePercentage { get; set; }
    }
}

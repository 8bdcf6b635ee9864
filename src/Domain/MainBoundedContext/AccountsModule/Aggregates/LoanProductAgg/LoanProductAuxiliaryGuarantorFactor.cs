/*
 * Sets the minimum number of guarantors a loan product needs when the amount applied falls between
 * this band's lower and upper limits.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.LoanProductAgg
{
    public class LoanProductAuxiliaryGuarantorFactor : Entity
    {
        public Guid LoanProductId { get; set; }

        public virtual LoanProduct LoanProduct { get; set; }

        public decimal AmountAppliedLowerLimit { get; set; }

        public decimal AmountAppliedUpperLimit { get; set; }

        public int MinimumGuarantors { get; set; }
    }
}

/*
 * Holds one cycle row of a loan product, a Range with its MultiplierFactor, tied to that product
 * through LoanProductId.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.LoanProductAgg
{
    public class LoanCycle : Entity
    {
        public Guid LoanProductId { get; set; }

        public virtual LoanProduct LoanProduct { get; set; }

        public int Range { get; set; }

        public decimal MultiplierFactor { get; set; }
    }
}

/*
 * Assigns a repayment mode to one employer and loan product pair. It has a navigation property to
 * the mode and holds the employer and product as bare ids.
 */
using System;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanRepaymentModeAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanRepaymentModeMappingAgg
{
    public class LoanRepaymentModeMapping : Entity
    {
        public Guid LoanRepaymentModeId { get; set; }

        public virtual LoanRepaymentMode LoanRepaymentMode { get; set; }

        public Guid EmployerId { get; set; }

        public Guid LoanProductId { get; set; }
    }
}

/*
 * A described amount deducted from a loan case, with an int category and an optional customer
 * account.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanCaseDeductionAgg
{
    public class LoanCaseDeduction : Entity
    {
        public Guid LoanCaseId { get; set; }

        public Guid? CustomerAccountId { get; set; }

        public int Category { get; set; }

        public string Description { get; set; }

        public decimal Amount { get; set; }
    }
}

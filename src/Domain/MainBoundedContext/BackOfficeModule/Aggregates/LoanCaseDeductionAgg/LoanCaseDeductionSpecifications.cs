/*
 * Matches deductions by the loan case id they belong to, so all deductions of one case match one
 * filter.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanCaseDeductionAgg
{
    public static class LoanCaseDeductionSpecifications
    {
        public static Specification<LoanCaseDeduction> LoanCaseDeductionWithLoanCaseId(Guid loanCaseId)
        {
            return new DirectSpecification<LoanCaseDeduction>(c => c.LoanCaseId == loanCaseId);
        }
    }
}

/*
 * Matches repayments by loan case id, returning every repayment row stored for that case.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanCaseRepaymentAgg
{
    public static class LoanCaseRepaymentSpecifications
    {
        public static Specification<LoanCaseRepayment> LoanCaseRepaymentWithLoanCaseId(Guid loanCaseId)
        {
            return new DirectSpecification<LoanCaseRepayment>(c => c.LoanCaseId == loanCaseId);
        }
    }
}

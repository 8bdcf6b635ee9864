/*
 * A single predicate that selects all loans attached to a given loan case by its id.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.AttachedLoanAgg
{
    public static class AttachedLoanSpecifications
    {
        public static Specification<AttachedLoan> AttachedLoanWithLoanCaseId(Guid loanCaseId)
        {
            return new DirectSpecification<AttachedLoan>(c => c.LoanCaseId == loanCaseId);
        }
    }
}

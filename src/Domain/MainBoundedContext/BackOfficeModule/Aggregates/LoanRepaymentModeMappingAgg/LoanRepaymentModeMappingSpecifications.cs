/*
 * Looks up mappings from either side: every mapping that uses a given repayment mode, or the
 * mappings for one employer and loan product pair.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanRepaymentModeMappingAgg
{
    public static class LoanRepaymentModeMappingSpecifications
    {
        public static Specification<LoanRepaymentModeMapping> LoanRepaymentModeMappingWithLoanRepaymentModeId(Guid loanRepaymentModeId)
        {
            return new DirectSpecification<LoanRepaymentModeMapping>(c => c.LoanRepaymentModeId == loanRepaymentModeId);
        }

        public static Specification<LoanRepaymentModeMapping> LoanRepaymentModeMappingWithEmployerIdAndLoanProductId(Guid employerId, Guid loanProductId)
        {
            // Both ids must match, so a mapping for the same employer under another product is not
            // returned.
            return new DirectSpecification<LoanRepaymentModeMapping>(c => c.EmployerId == employerId && c.LoanProductId == loanProductId);
        }
    }
}

/*
 * Selects every lien whose LoanCaseId equals the given id, so one loan case may match several
 * liens.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.FixedDepositLienAgg
{
    public static class FixedDepositLienSpecifications
    {
        public static Specification<FixedDepositLien> FixedDepositLienWithLoanCaseId(Guid loanCaseId)
        {
            return new DirectSpecification<FixedDepositLien>(c => c.LoanCaseId == loanCaseId);
        }
    }
}

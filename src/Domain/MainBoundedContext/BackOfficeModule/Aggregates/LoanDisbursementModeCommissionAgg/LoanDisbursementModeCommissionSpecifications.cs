/*
 * Matches every commission link of one disbursement mode by its id, giving the set of commissions
 * attached to that mode.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanDisbursementModeCommissionAgg
{
    public static class LoanDisbursementModeCommissionSpecifications
    {
        public static Specification<LoanDisbursementModeCommission> LoanDisbursementModeCommissionWithLoanDisbursementModeId(Guid loanDisbursementModeId)
        {
            return new DirectSpecification<LoanDisbursementModeCommission>(c => c.LoanDisbursementModeId == loanDisbursementModeId);
        }
    }
}

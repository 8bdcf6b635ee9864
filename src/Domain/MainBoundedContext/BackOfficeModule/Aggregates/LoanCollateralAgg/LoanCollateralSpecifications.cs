/*
 * Filters loan collaterals by their case, or by customer and loan product through the LoanCase
 * navigation.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanCollateralAgg
{
    public static class LoanCollateralSpecifications
    {
        public static Specification<LoanCollateral> LoanCollateralWithLoanCaseId(Guid loanCaseId)
        {
            return new DirectSpecification<LoanCollateral>(c => c.LoanCaseId == loanCaseId);
        }

        public static Specification<LoanCollateral> LoanCollateralWithCustomerIdAndLoanProductId(Guid customerId, Guid loanProductId)
        {
            // Matches collateral on every case of that customer and product, whatever the case
            // status.
            return new DirectSpecification<LoanCollateral>(c => c.LoanCase.CustomerId == customerId && c.LoanCase.LoanProductId == loanProductId);
        }
    }
}

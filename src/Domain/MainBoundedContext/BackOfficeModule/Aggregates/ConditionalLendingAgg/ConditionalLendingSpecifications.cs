/*
 * Finds the unlocked records for one customer and loan-product pair; a locked record for the same
 * pair is left out.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.ConditionalLendingAgg
{
    public static class ConditionalLendingSpecifications
    {
        public static Specification<ConditionalLending> ConditionalLendingWithCustomerIdAndLoanProductId(Guid customerId, Guid loanProductId)
        {
            return new DirectSpecification<ConditionalLending>(c => c.CustomerId == customerId && c.LoanProductId == loanProductId && !c.IsLocked);
        }
    }
}

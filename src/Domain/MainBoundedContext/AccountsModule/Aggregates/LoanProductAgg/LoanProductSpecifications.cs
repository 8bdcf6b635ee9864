/*
 * Gives the default loan product query, a TrueSpecification that matches every loan product
 * without filtering.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.LoanProductAgg
{
    public static class LoanProductSpecifications
    {
        public static Specification<LoanProduct> DefaultSpec()
        {
            return new TrueSpecification<LoanProduct>();
        }
    }
}

/*
 * DefaultSpec returns a TrueSpecification, putting no condition on which investment products are
 * selected.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.InvestmentProductAgg
{
    public static class InvestmentProductSpecifications
    {
        public static Specification<InvestmentProduct> DefaultSpec()
        {
            return new TrueSpecification<InvestmentProduct>();
        }
    }
}

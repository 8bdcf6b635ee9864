/*
 * Gives the default savings product filter, a TrueSpecification that matches every product.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.SavingsProductAgg
{
    public static class SavingsProductSpecifications
    {
        public static Specification<SavingsProduct> DefaultSpec()
        {
            return new TrueSpecification<SavingsProduct>();
        }
    }
}

/*
 * Builds a predicate selecting every category link of one supplier.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.SupplierSupplyCategoryAgg
{
    public static class SupplierSupplyCategorySpecifications
    {
        public static Specification<SupplierSupplyCategory> WithSupplierId(Guid supplierId)
        {
            return new DirectSpecification<SupplierSupplyCategory>(c => c.SupplierId == supplierId);
        }
    }
}

/*
 * Selects delegate records by exact customer id, which is how a customer's delegate records are
 * found.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.DelegateAgg
{
    public static class DelegateSpecifications
    {
        public static Specification<Delegate> DelegateWithCustomerId(Guid customerId)
        {
            return new DirectSpecification<Delegate>(c => c.CustomerId == customerId);
        }
    }
}

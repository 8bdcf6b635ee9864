/*
 * Selects director records by exact customer id, which is how a customer's director records are
 * found.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.DirectorAgg
{
    public static class DirectorSpecifications
    {
        public static Specification<Director> DirectorWithCustomerId(Guid customerId)
        {
            return new DirectSpecification<Director>(c => c.CustomerId == customerId);
        }
    }
}

/*
 * Selects the next-of-kin history records of one customer by exact match on CustomerId.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.NextOfKinHistoryAgg
{
    public static class NextOfKinHistorySpecifications
    {
        public static Specification<NextOfKinHistory> NextOfKinHistoryWithCustomerId(Guid customerId)
        {
            return new DirectSpecification<NextOfKinHistory>(c => c.CustomerId == customerId);
        }
    }
}

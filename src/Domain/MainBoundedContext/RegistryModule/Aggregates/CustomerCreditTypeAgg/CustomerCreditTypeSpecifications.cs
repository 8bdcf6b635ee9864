/*
 * Finds customer credit type links from either side, each by exact id: every link of one customer,
 * or every link to one credit type.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerCreditTypeAgg
{
    public static class CustomerCreditTypeSpecifications
    {
        public static Specification<CustomerCreditType> CustomerCreditTypeWithCustomerId(Guid customerId)
        {
            return new DirectSpecification<CustomerCreditType>(c => c.CustomerId == customerId);
        }

        public static Specification<CustomerCreditType> CustomerCreditTypeWithCreditTypeId(Guid creditTypeId)
        {
            return new DirectSpecification<CustomerCreditType>(c => c.CreditTypeId == creditTypeId);
        }
    }
}

/*
 * Creates the link between one customer and one credit type and calls GenerateNewIdentity on it.
 * Each call returns a new object, even for a pair that is already linked.
 */
using System;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerCreditTypeAgg
{
    public static class CustomerCreditTypeFactory
    {
        public static CustomerCreditType CreateCustomerCreditType(Guid customerId, Guid creditTypeId)
        {
            var customerCreditType = new CustomerCreditType
            {
                CustomerId = customerId,
                CreditTypeId = creditTypeId
            };

            customerCreditType.GenerateNewIdentity();

            return customerCreditType;
        }
    }
}

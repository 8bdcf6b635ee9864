/*
 * Creates an associate link from the customer id, associate id, relationship code and remarks, and
 * calls GenerateNewIdentity before returning it. Each call builds a new object.
 */
using System;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAssociateAgg
{
    public static class CustomerAssociateFactory
    {
        public static CustomerAssociate CreateCustomerAssociate(Guid customerId, Guid associateId, int relationship, string remarks)
        {
            var customerAssociate = new CustomerAssociate
            {
                CustomerId = customerId,
                AssociateId = associateId,
                Relationship = relationship,
                Remarks = remarks
            };

            customerAssociate.GenerateNewIdentity();

            return customerAssociate;
        }
    }
}

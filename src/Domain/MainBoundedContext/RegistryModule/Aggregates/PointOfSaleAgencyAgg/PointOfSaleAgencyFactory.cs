/*
 * Builds a PointOfSaleAgency from the customer id, the float and commission account ids, the
 * descriptive details, the registration date, the address and the personal identification number,
 * then assigns its identity.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.PointOfSaleAgencyAgg
{
    public static class PointOfSaleAgencyFactory
    {
        public static PointOfSaleAgency CreatePointOfSaleAgency(Guid customerId, Guid floatCustomerAccountId, Guid commissionCustomerAccountId, string description, string commercialActivity, DateTime registrationDate, Address address, string personalIdentificationNumber)
        {
            var pointOfSaleAgency = new PointOfSaleAgency
            {
                CustomerId = customerId,
                FloatCustomerAccountId = floatCustomerAccountId,
                CommissionCustomerAccountId = commissionCustomerAccountId,
                Description = description,
                CommercialActivity = commercialActivity,
                RegistrationDate = registrationDate,
                Address = address,
                PersonalIdentificationNumber = personalIdentificationNumber
            };

            // Every property is set from the arguments as given, with no checks, before the
            // identity is generated through the Entity base.
            pointOfSaleAgency.GenerateNewIdentity();

            return pointOfSaleAgency;
        }
    }
}

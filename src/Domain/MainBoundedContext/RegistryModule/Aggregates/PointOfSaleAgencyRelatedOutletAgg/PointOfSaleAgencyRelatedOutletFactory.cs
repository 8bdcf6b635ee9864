/*
 * Creates a PointOfSaleAgencyRelatedOutlet by copying the agency id, description and address into
 * a new instance with no validation. It then calls GenerateNewIdentity before returning it.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.PointOfSaleAgencyRelatedOutletAgg
{
    public static class PointOfSaleAgencyRelatedOutletFactory
    {
        public static PointOfSaleAgencyRelatedOutlet CreatePointOfSaleAgencyRelatedOutlet(Guid pointOfSaleAgencyId, string description, Address address)
        {
            var pointOfSaleAgencyRelatedOutlet = new PointOfSaleAgencyRelatedOutlet
            {
                PointOfSaleAgencyId = pointOfSaleAgencyId,
                Description = description,
                Address = address
            };

            // This runs only after the initializer has filled every property.
            pointOfSaleAgencyRelatedOutlet.GenerateNewIdentity();

            return pointOfSaleAgencyRelatedOutlet;
        }
    }
}

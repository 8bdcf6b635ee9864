/*
 * Creates a VehiclePersonnel with a fresh identity; SerialNumber and BadgeImageId keep their
 * defaults of zero and null because the factory does not take them.
 */
using System;

namespace Domain.MainBoundedContext.VehicleFleetModule.Aggregates.VehiclePersonnelAgg
{
    public static class VehiclePersonnelFactory
    {
        public static VehiclePersonnel CreateVehiclePersonnel(Guid customerId, Guid? vehicleId, int type, string badgeNumber, DateTime? badgeExpiryDate)
        {
            var vehiclePersonnel = new VehiclePersonnel
            {
                CustomerId = customerId,
                VehicleId = vehicleId,
                Type = type,
                BadgeNumber = badgeNumber,
                BadgeExpiryDate = badgeExpiryDate,
            };

            // Id is empty on the new object, so a sequential Guid is assigned.
            vehiclePersonnel.GenerateNewIdentity();

            return vehiclePersonnel;
        }
    }
}

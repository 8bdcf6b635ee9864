/*
 * Creates a vehicle for a customer and route from the given numbers and remarks, then gives it a
 * new identity before returning it.
 */
using System;

namespace Domain.MainBoundedContext.VehicleFleetModule.Aggregates.VehicleAgg
{
    public static class VehicleFactory
    {
        public static Vehicle CreateVehicle(Guid customerId, Guid vehicleRouteId, string registrationNumber, string fleetNumber, string documentReferenceNumber, string remarks)
        {
            // SerialNumber is not set, so it stays 0, and the vehicle starts unlocked.
            var vehicle = new Vehicle
            {
                CustomerId = customerId,
                VehicleRouteId = vehicleRouteId,
                RegistrationNumber = registrationNumber,
                FleetNumber = fleetNumber,
                DocumentReferenceNumber = documentReferenceNumber,
                Remarks = remarks,
            };

            // This runs after the properties are set, so each vehicle returned has already been
            // through GenerateNewIdentity.
            vehicle.GenerateNewIdentity();

            return vehicle;
        }
    }
}

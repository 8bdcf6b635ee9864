/*
 * Builds predicates over vehicle products, each scoped to one vehicle or one registration number.
 * The vehicle filter is narrowed by text or lock state by and-ing further specifications onto it.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.VehicleFleetModule.Aggregates.VehicleProductAgg
{
    public static class VehicleProductSpecifications
    {
        public static Specification<VehicleProduct> VehicleProductWithVehicleId(Guid vehicleId)
        {
            return new DirectSpecification<VehicleProduct>(x => x.VehicleId == vehicleId);
        }

        public static Specification<VehicleProduct> VehicleProductWithVehicleId(Guid vehicleId, string text)
        {
            // Blank text drops the text filter and leaves only the vehicle condition.
            if (string.IsNullOrWhiteSpace(text))
                return VehicleProductWithVehicleId(vehicleId);

            text = text.Trim().ToLower();

            // The & operator builds an AndSpecification, so a product must belong to the vehicle
            // and also have the text in its fleet product description or its remarks.
            return VehicleProductWithVehicleId(vehicleId) & new DirectSpecification<VehicleProduct>(x => x.VehicleFleetProduct.Description.ToLower().Contains(text) || x.Remarks.ToLower().Contains(text));
        }

        public static Specification<VehicleProduct> LockedVehicleProductWithVehicleId(Guid vehicleId)
        {
            return VehicleProductWithVehicleId(vehicleId) & new DirectSpecification<VehicleProduct>(x => x.IsLocked);
        }

        public static Specification<VehicleProduct> VehicleProductWithRegistrationNumber(string registrationNumber)
        {
            // Null becomes empty, and " AB 12 " compares as "ab 12". Only an exact match on the
            // lower-cased registration number counts, not a substring.
            var number = (registrationNumber ?? string.Empty).Trim().ToLower();

            return new DirectSpecification<VehicleProduct>(x => x.Vehicle.RegistrationNumber.ToLower() == number);
        }
    }
}

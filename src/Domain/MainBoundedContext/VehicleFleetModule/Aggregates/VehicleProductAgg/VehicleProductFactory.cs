/*
 * Creates a VehicleProduct from the caller's values, including its lock flag, and assigns a new
 * identity before returning it.
 */
using System;

namespace Domain.MainBoundedContext.VehicleFleetModule.Aggregates.VehicleProductAgg
{
    public static class VehicleProductFactory
    {
        public static VehicleProduct CreateVehicleProduct(Guid vehicleId, Guid vehicleFleetProductId, Guid? customerAccountId, decimal contribution, string remarks, bool isLocked)
        {
            var vehicleProduct = new VehicleProduct
            {
                VehicleId = vehicleId,
                VehicleFleetProductId = vehicleFleetProductId,
                CustomerAccountId = customerAccountId,
                Contribution = contribution,
                Remarks = remarks,
                IsLocked = isLocked,
            };

            // The object is new, so its Id is empty and a sequential Guid is generated.
            vehicleProduct.GenerateNewIdentity();

            return vehicleProduct;
        }
    }
}

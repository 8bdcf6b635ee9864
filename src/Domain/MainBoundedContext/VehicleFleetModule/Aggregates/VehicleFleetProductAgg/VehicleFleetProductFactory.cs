/*
 * Builds a VehicleFleetProduct from the given values and gives it an identity before returning it.
 * IsLocked stays at its default of false, since the factory takes no lock parameter and the setter
 * is private.
 */
using System;

namespace Domain.MainBoundedContext.VehicleFleetModule.Aggregates.VehicleFleetProductAgg
{
    public static class VehicleFleetProductFactory
    {
        public static VehicleFleetProduct CreateVehicleFleetProduct(Guid? savingsProductId, Guid? investmentProductId, int productType, string description, decimal minimumContribution, int priority, bool isStatutory)
        {
            var vehicleFleetProduct = new VehicleFleetProduct
            {
                SavingsProductId = savingsProductId,
                InvestmentProductId = investmentProductId,
                ProductType = productType,
                Description = description,
                MinimumContribution = minimumContribution,
                Priority = priority,
                IsStatutory = isStatutory,
            };

            // A new object's Id is Guid.Empty, so GenerateNewIdentity assigns a sequential Guid;
            // without it the entity would stay transient.
            vehicleFleetProduct.GenerateNewIdentity();

            return vehicleFleetProduct;
        }
    }
}

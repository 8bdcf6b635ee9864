/*
 * Creates a PointOfSaleAgencyWitness by copying the agency id, names, designation and salutation
 * without checks. It then calls GenerateNewIdentity and returns the witness.
 */
using System;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.PointOfSaleAgencyWitnessAgg
{
    public static class PointOfSaleAgencyWitnessFactory
    {
        public static PointOfSaleAgencyWitness CreatePointOfSaleAgencyWitness(Guid pointOfSaleAgencyId, string firstName, string lastName, string designation, int salutation)
        {
            var pointOfSaleAgencyWitness = new PointOfSaleAgencyWitness
            {
                PointOfSaleAgencyId = pointOfSaleAgencyId,
                FirstName = firstName,
                LastName = lastName,
                Designation = designation,
                Salutation = salutation
            };

            // Witnesses created with new rather than through this factory do not get this call.
            pointOfSaleAgencyWitness.GenerateNewIdentity();

            return pointOfSaleAgencyWitness;
        }
    }
}

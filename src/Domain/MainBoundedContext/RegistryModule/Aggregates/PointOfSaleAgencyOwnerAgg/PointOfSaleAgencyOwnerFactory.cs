/*
 * Creates a PointOfSaleAgencyOwner by copying eleven arguments into the same-named properties,
 * then calls GenerateNewIdentity and returns the owner.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.PointOfSaleAgencyOwnerAgg
{
    public static class PointOfSaleAgencyOwnerFactory
    {
        public static PointOfSaleAgencyOwner CreatePointOfSaleAgencyOwner(Guid pointOfSaleAgencyId, int salutation, string firstName, string lastName, string designation, DateTime? birthDate, int identityCardType, string identityCardNumber, string identityCardSerialNumber, int nationality, Address address)
        {
            // No argument is validated. A null address, empty names or an out-of-range int code
            // all pass straight into the new owner.
            var pointOfSaleAgencyOwner = new PointOfSaleAgencyOwner
            {
                PointOfSaleAgencyId = pointOfSaleAgencyId,
                Salutation = salutation,
                FirstName = firstName,
                LastName = lastName,
                Designation = designation,
                BirthDate = birthDate,
                IdentityCardType = identityCardType,
                IdentityCardNumber = identityCardNumber,
                IdentityCardSerialNumber = identityCardSerialNumber,
                Nationality = nationality,
                Address = address
            };

            // Identity is generated only here, so owners built with new directly reach callers
            // without this step.
            pointOfSaleAgencyOwner.GenerateNewIdentity();

            return pointOfSaleAgencyOwner;
        }
    }
}

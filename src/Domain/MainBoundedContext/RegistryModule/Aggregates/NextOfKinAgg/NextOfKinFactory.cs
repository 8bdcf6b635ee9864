/*
 * Builds a NextOfKin for a customer from its personal, identity, address, nomination and vital
 * status values, then assigns its identity.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.NextOfKinAgg
{
    public static class NextOfKinFactory
    {
        public static NextOfKin CreateNextOfKin(Guid customerId, int salutation, string firstName, string lastName, DateTime? birthDate, int educationLevel, int identityCardType, string identityCardNumber, string identityCardSerialNumber, int gender, int relationship, Address address, double nominatedPercentage, int vitalStatus, DateTime? vitalStatusDate, string remarks)
        {
            // IsNextOfKin, IsNominee, IsBenevolentChild and IsBenevolentSpouse are not parameters,
            // so a record made here starts with all four false until the caller sets them.
            var nextOfKin = new NextOfKin
            {
                CustomerId = customerId,
                Salutation = salutation,
                FirstName = firstName,
                LastName = lastName,
                BirthDate = birthDate,
                EducationLevel = educationLevel,
                IdentityCardType = identityCardType,
                IdentityCardNumber = identityCardNumber,
                IdentityCardSerialNumber = identityCardSerialNumber,
                Gender = gender,
                Relationship = relationship,
                Address = address,
                NominatedPercentage = nominatedPercentage,
                VitalStatus = vitalStatus,
                VitalStatusDate = vitalStatusDate,
                Remarks = remarks
            };

            // Identity is assigned after the initializer through the Entity base, so the returned
            // record is complete apart from its role flags.
            nextOfKin.GenerateNewIdentity();

            return nextOfKin;
        }
    }
}

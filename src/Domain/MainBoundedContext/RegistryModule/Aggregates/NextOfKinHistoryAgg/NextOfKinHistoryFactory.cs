/*
 * Builds a NextOfKinHistory from the same values NextOfKinFactory takes, plus a ServiceHeader, and
 * gives the record an identity of its own.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.NextOfKinHistoryAgg
{
    public static class NextOfKinHistoryFactory
    {
        public static NextOfKinHistory CreateNextOfKinHistory(Guid customerId, int salutation, string firstName, string lastName, DateTime? birthDate, int educationLevel, int identityCardType, string identityCardNumber, string identityCardSerialNumber, int gender, int relationship, Address address, double nominatedPercentage, int vitalStatus, DateTime? vitalStatusDate, string remarks, ServiceHeader serviceHeader)
        {
            // Only the listed fields are set, and the four role flags start false, so a history
            // taken from a NextOfKin with those flags set keeps them only if the caller sets them
            // afterwards.
            var nextOfKinHistory = new NextOfKinHistory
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

            // A fresh identity is generated instead of reusing the next of kin's, so each history
            // record is a distinct entity.
            nextOfKinHistory.GenerateNewIdentity();

            return nextOfKinHistory;
        }
    }
}

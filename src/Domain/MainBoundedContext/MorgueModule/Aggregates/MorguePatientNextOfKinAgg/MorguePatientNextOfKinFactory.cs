/*
 * Builds a MorguePatientNextOfKin by copying each argument onto the matching property, then
 * assigns it a new identity.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.MorgueModule.Aggregates.MorguePatientNextOfKinAgg
{
    public static class MorguePatientNextOfKinFactory
    {
        /// <summary>
        /// The int codes are stored unchanged and isPrimary is taken as given. A caller that wants
        /// only one primary kin must clear the flag on the others itself.
        /// </summary>
        public static MorguePatientNextOfKin CreateMorguePatientNextOfKin(Guid morguePatientId, int salutation, string firstName, string lastName, int identityCardType,
            string identityCardNumber, int gender, int relationship, Address address, string remarks, bool isPrimary)
        {
            var morguePatientNextOfKin = new MorguePatientNextOfKin
            {
                MorguePatientId = morguePatientId,
                Salutation = salutation,
                FirstName = firstName,
                LastName = lastName,
                IdentityCardType = identityCardType,
                IdentityCardNumber = identityCardNumber,
                Gender = gender,
                Relationship = relationship,
                Address = address,
                Remarks = remarks,
                IsPrimary = isPrimary
            };

            // The identity is generated here; the caller does not supply one.
            morguePatientNextOfKin.GenerateNewIdentity();

            return morguePatientNextOfKin;
        }
    }
}

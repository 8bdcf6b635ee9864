/*
 * Builds an EnrollmentRequestNextOfKin for a given enrollment request by copying each argument
 * into its property, then generating a new identity.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.EnrollmentRequestNextOfKinAgg
{
    public static class EnrollmentRequestNextOfKinFactory
    {
        /// <summary>
        /// The IsNextOfKin, IsNominee, IsBenevolentChild and IsBenevolentSpouse flags are not
        /// parameters, so each new record starts with all four false until a caller sets them.
        /// </summary>
        public static EnrollmentRequestNextOfKin CreateEnrollmentRequestNextOfKin(Guid enrollmentRequestId, int salutation, string firstName, string lastName, DateTime? birthDate, int educationLevel, int identityCardType, string identityCardNumber, string identityCardSerialNumber, int gender, int relationship, Address address, double nominatedPercentage, int vitalStatus, DateTime? vitalStatusDate, string remarks)
        {
            var enrollmentRequestNextOfKin = new EnrollmentRequestNextOfKin
            {
                EnrollmentRequestId = enrollmentRequestId,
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

            // Generated here, unlike FingerprintSpecimenFactory, which takes the Id from its
            // caller.
            enrollmentRequestNextOfKin.GenerateNewIdentity();

            return enrollmentRequestNextOfKin;
        }
    }
}

/*
 * Builds an EnrollmentRequestSignatory for a given enrollment request by copying each argument
 * into its property, then assigns it a new identity.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.EnrollmentRequestSignatoryAgg
{
    public static class EnrollmentRequestSignatoryFactory
    {
        /// <summary>
        /// Every argument is stored unchanged; names and card numbers are not trimmed or checked
        /// here.
        /// </summary>
        public static EnrollmentRequestSignatory CreateEnrollmentRequestSignatory(Guid enrollmentRequestId, int salutation, string firstName, string lastName, int identityCardType, string identityCardNumber, int gender, int relationship, Address address, string remarks)
        {
            var enrollmentRequestSignatory = new EnrollmentRequestSignatory
            {
                EnrollmentRequestId = enrollmentRequestId,
                Salutation = salutation,
                FirstName = firstName,
                LastName = lastName,
                IdentityCardType = identityCardType,
                IdentityCardNumber = identityCardNumber,
                Gender = gender,
                Relationship = relationship,
                Address = address,
                Remarks = remarks
            };

            // Called after the initializer, so the returned signatory already has its own Id.
            enrollmentRequestSignatory.GenerateNewIdentity();

            return enrollmentRequestSignatory;
        }
    }
}

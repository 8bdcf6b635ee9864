/*
 * Carries an insurance client with flattened address fields, Individual-prefixed and
 * NonIndividual-prefixed profile fields, and a second, unprefixed set of name, birth date and
 * contact fields. Validate requires a name from one of the two profile kinds. ValidateAll reaches
 * Validate because the type is an IValidatableObject with no property attributes that could stop
 * validation first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.BancassuranceModule
{
    public class InsuranceClientDTO : BindingModelBase, IValidatableObject
    {
        public Guid Id { get; set; }

        public int Type { get; set; }

        public int Category { get; set; }

        /// <summary>
        /// This id is nullable, so a client can exist without a link to a customer record.
        /// </summary>
        public Guid? CustomerId { get; set; }

        public int SerialNumber { get; set; }

        public string AddressAddressLine1 { get; set; }

        public string AddressAddressLine2 { get; set; }

        public string AddressStreet { get; set; }

        public string AddressPostalCode { get; set; }

        public string AddressCity { get; set; }

        public string AddressEmail { get; set; }

        public string AddressLandLine { get; set; }

        public string AddressMobileLine { get; set; }

        public string AddressInternet { get; set; }

        public int IndividualType { get; set; }

        public int IndividualGender { get; set; }

        public int IndividualSalutation { get; set; }

        public string IndividualFirstName { get; set; }

        public string IndividualLastName { get; set; }

        /// <summary>
        /// Non-nullable dates hold DateTime.MinValue when unset, so a non-individual client still
        /// carries that value as IndividualBirthDate.
        /// </summary>
        public DateTime IndividualBirthDate { get; set; }

        public int IndividualNationality { get; set; }

        public int IndividualIdentityCardType { get; set; }

        public string IndividualIdentityCardNumber { get; set; }

        public string IndividualIdentityCardSerialNumber { get; set; }

        public int IndividualMaritalStatus { get; set; }

        public int IndividualEducationLevel { get; set; }

        public string IndividualEmploymentDesignation { get; set; }

        public int IndividualEmploymentTermsOfService { get; set; }

        public DateTime IndividualEmploymentDate { get; set; }

        public int IndividualDisabilityType { get; set; }

        public string IndividualHudumaNumber { get; set; }

        public int IndividualRetirementAge { get; set; }

        public string NonIndividualDescription { get; set; }

        public string NonIndividualRegistrationNumber { get; set; }

        public string NonIndividualRegistrationSerialNumber { get; set; }

        public DateTime NonIndividualDateEstablished { get; set; }

        public int NonIndividualMeetingFrequency { get; set; }

        public int NonIndividualMeetingDayOfWeek { get; set; }

        public string NonIndividualMeetingTime { get; set; }

        public string NonIndividualMeetingPlace { get; set; }

        public string PersonalIdentificationNumber { get; set; }

        public DateTime RegistrationDate { get; set; }

        public bool IsLocked { get; set; }

        public bool IsThirdPartyNotified { get; set; }

        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// DateOfBirth, FirstName, FullName, IdentificationNumber, MSISDN and OtherNames are
        /// separate from the Individual fields, and Validate reads neither FirstName nor FullName.
        /// </summary>
        public DateTime DateOfBirth { get; set; }

        public string FirstName { get; set; }

        public string FullName { get; set; }

        public string IdentificationNumber { get; set; }

        public string MSISDN { get; set; }

        public string OtherNames { get; set; }

        public string ThirdPartyReference { get; set; }

        /// <summary>
        /// Yields at most one error. A client with a non-blank IndividualFirstName passes, as does
        /// one with only a NonIndividualDescription. When both are null, empty or whitespace, the
        /// error names both members so either field can show it.
        /// </summary>
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            if (string.IsNullOrWhiteSpace(IndividualFirstName) && string.IsNullOrWhiteSpace(NonIndividualDescription))
                yield return new ValidationResult("The client's name is required.", new[] { nameof(IndividualFirstName), nameof(NonIndividualDescription) });
        }

        public string CreatedBy { get; set; }
    }
}

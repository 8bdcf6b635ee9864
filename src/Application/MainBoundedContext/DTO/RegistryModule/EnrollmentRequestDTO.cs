/*
 * Carries a full enrollment request in flattened form: address, individual and non-individual
 * details, links by id, KYC bypass flags, audit and authorization remarks, and two groups of
 * payload fields prefixed ConsumerToBusinessPayload and PopulationRegisterPayload.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class EnrollmentRequestDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public string AddressAddressLine1 { get; set; }

        public string AddressAddressLine2 { get; set; }

        public string AddressCity { get; set; }

        public string AddressEmail { get; set; }

        public string AddressInternet { get; set; }

        public string AddressLandLine { get; set; }

        public string AddressLocationLatitude { get; set; }

        public string AddressLocationLongitude { get; set; }

        public string AddressMobileLine { get; set; }

        public string AddressPostalCode { get; set; }

        public string AddressStreet { get; set; }

        /// <summary>
        /// Most links here are non-nullable Guids that read Guid.Empty when unset; only the branch
        /// numbering series, the membership class and the four image ids are nullable.
        /// </summary>
        public Guid AdministrativeDivisionId { get; set; }

        public string AuditRemarks { get; set; }

        public string AuthorizationRemarks { get; set; }

        /// <summary>
        /// BranchId is non-nullable here, unlike on CustomerDTO, so an unset branch reads
        /// Guid.Empty.
        /// </summary>
        public Guid BranchId { get; set; }

        public Guid? BranchNumberingSeriesId { get; set; }

        /// <summary>
        /// Both bypass flags default to false when they are not set.
        /// </summary>
        public bool BypassIprsKYCValidation { get; set; }

        public bool BypassMpesaKYCValidation { get; set; }

        public string ConsumerToBusinessPayloadBillRefNumber { get; set; }

        public string ConsumerToBusinessPayloadBusinessShortCode { get; set; }

        public string ConsumerToBusinessPayloadKYCInfo { get; set; }

        public string ConsumerToBusinessPayloadLevenshteinScoreInputValue { get; set; }

        /// <summary>
        /// The score is nullable, so a missing score is null and stays distinct from a score of 0.
        /// </summary>
        public double? ConsumerToBusinessPayloadLevenshteinScorePercentage { get; set; }

        public string ConsumerToBusinessPayloadLevenshteinScoreTestValue { get; set; }

        public string ConsumerToBusinessPayloadMSISDN { get; set; }

        /// <summary>
        /// ConsumerToBusinessPayloadOriginIdentifier is a Guid, while the request's own
        /// OriginIdentifier below is a string.
        /// </summary>
        public Guid ConsumerToBusinessPayloadOriginIdentifier { get; set; }

        public int ConsumerToBusinessPayloadStatus { get; set; }

        /// <summary>
        /// A decimal keeps the amount exact in base ten; the payload TransID here and the top-level
        /// TransID are separate strings.
        /// </summary>
        public decimal ConsumerToBusinessPayloadTransAmount { get; set; }

        public string ConsumerToBusinessPayloadTransID { get; set; }

        /// <summary>
        /// The time is non-nullable, so it reads DateTime.MinValue when no payload time was set.
        /// </summary>
        public DateTime ConsumerToBusinessPayloadTransTime { get; set; }

        public Guid DutyStationId { get; set; }

        public bool EdmsEnabled { get; set; }

        public string EdmsUrl { get; set; }

        public Guid ElectoralZoneId { get; set; }

        public Guid EmployerId { get; set; }

        public Guid EmploymentSectorId { get; set; }

        public DateTime EnrollmentDate { get; set; }

        /// <summary>
        /// FullName and IdentificationNumber are stored strings, not built from the name and ID
        /// card fields here.
        /// </summary>
        public string FullName { get; set; }

        public string IdentificationNumber { get; set; }

        public Guid? IdentityCardBackSideImageId { get; set; }

        public Guid? IdentityCardFrontSideImageId { get; set; }

        /// <summary>
        /// The individual birth and employment dates are non-nullable too.
        /// </summary>
        public DateTime IndividualBirthDate { get; set; }

        public int IndividualDisabilityType { get; set; }

        public int IndividualEducationLevel { get; set; }

        public DateTime IndividualEmploymentDate { get; set; }

        public string IndividualEmploymentDesignation { get; set; }

        public int IndividualEmploymentTermsOfService { get; set; }

        public string IndividualFirstName { get; set; }

        public int IndividualGender { get; set; }

        public string IndividualHudumaNumber { get; set; }

        public string IndividualIdentityCardNumber { get; set; }

        public string IndividualIdentityCardSerialNumber { get; set; }

        public int IndividualIdentityCardType { get; set; }

        public string IndividualLastName { get; set; }

        public int IndividualMaritalStatus { get; set; }

        public int IndividualNationality { get; set; }

        public int IndividualRetirementAge { get; set; }

        public int IndividualSalutation { get; set; }

        public int IndividualType { get; set; }

        public byte MembershipClassCustomerType { get; set; }

        /// <summary>
        /// MembershipClassId is nullable, while MembershipClassNumberingSeriesId below is not.
        /// </summary>
        public Guid? MembershipClassId { get; set; }

        /// <summary>
        /// The scores here are doubles, while money fields such as MonthlyContribution are
        /// decimals.
        /// </summary>
        public double MembershipClassKYCScoreThreshold { get; set; }

        public Guid MembershipClassNumberingSeriesId { get; set; }

        public decimal MonthlyContribution { get; set; }

        public DateTime NonIndividualDateEstablished { get; set; }

        public string NonIndividualDescription { get; set; }

        public int NonIndividualMeetingDayOfWeek { get; set; }

        public int NonIndividualMeetingFrequency { get; set; }

        public string NonIndividualMeetingPlace { get; set; }

        public string NonIndividualMeetingTime { get; set; }

        public string NonIndividualRegistrationNumber { get; set; }

        public string NonIndividualRegistrationSerialNumber { get; set; }

        public int Origin { get; set; }

        public string OriginIdentifier { get; set; }

        /// <summary>
        /// OverallScore is a stored double and is not computed from the Levenshtein percentages in
        /// this class.
        /// </summary>
        public double OverallScore { get; set; }

        public Guid? PassportImageId { get; set; }

        /// <summary>
        /// PayrollNumbers is a single string even though the name is plural; no split or format is
        /// applied here.
        /// </summary>
        public string PayrollNumbers { get; set; }

        public string PersonalFileNumber { get; set; }

        public string PersonalIdentificationNumber { get; set; }

        /// <summary>
        /// All four register dates are non-nullable and read DateTime.MinValue unless set, so a
        /// record without a date of death still holds a value.
        /// </summary>
        public DateTime PopulationRegisterPayloadDateOfBirth { get; set; }

        public DateTime PopulationRegisterPayloadDateOfDeath { get; set; }

        public DateTime PopulationRegisterPayloadDateOfExpiry { get; set; }

        public DateTime PopulationRegisterPayloadDateOfIssue { get; set; }

        public string PopulationRegisterPayloadFirstName { get; set; }

        public int PopulationRegisterPayloadGender { get; set; }

        public string PopulationRegisterPayloadIDNumber { get; set; }

        public string PopulationRegisterPayloadLevenshteinScoreInputValue { get; set; }

        /// <summary>
        /// Null here has the same meaning as in the other Levenshtein percentage: no score, as
        /// distinct from a score of 0.
        /// </summary>
        public double? PopulationRegisterPayloadLevenshteinScorePercentage { get; set; }

        public string PopulationRegisterPayloadLevenshteinScoreTestValue { get; set; }

        public string PopulationRegisterPayloadOtherName { get; set; }

        public string PopulationRegisterPayloadSerialNumber { get; set; }

        public int PopulationRegisterPayloadStatus { get; set; }

        public string PopulationRegisterPayloadSurname { get; set; }

        public string RecruitedBy { get; set; }

        public Guid RelationshipManagerId { get; set; }

        public string Remarks { get; set; }

        public Guid? SignatureImageId { get; set; }

        /// <summary>
        /// Status is a plain int; unlike CustomerDTO's status fields, it has no description
        /// property here.
        /// </summary>
        public int Status { get; set; }

        public string TransID { get; set; }

        /// <summary>
        /// YearOfBirth is a string kept apart from IndividualBirthDate and
        /// PopulationRegisterPayloadDateOfBirth; nothing here keeps the three consistent.
        /// </summary>
        public string YearOfBirth { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}

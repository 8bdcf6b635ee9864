/*
 * Carries a full customer record in flattened form: address, individual and non-individual
 * details, membership class values, links by id and audit fields. Two read-only properties turn
 * the stored status ints into display text through EnumHelper.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class CustomerDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        /// <summary>
        /// AccountNumber sits beside PaddedAccountNumber and PaddedSerialNumber; the padded forms
        /// are stored as given, and nothing in this class derives them.
        /// </summary>
        public string AccountNumber { get; set; }

        public string AddressAddressLine1 { get; set; }

        public string AddressAddressLine2 { get; set; }

        public string AddressCity { get; set; }

        public string AddressEmail { get; set; }

        public string AddressInternet { get; set; }

        public string AddressLandLine { get; set; }

        /// <summary>
        /// Latitude and longitude are strings, so no numeric range is enforced.
        /// </summary>
        public string AddressLocationLatitude { get; set; }

        public string AddressLocationLongitude { get; set; }

        public string AddressMobileLine { get; set; }

        public string AddressPostalCode { get; set; }

        public string AddressStreet { get; set; }

        /// <summary>
        /// Non-nullable links such as this one read Guid.Empty when unset, while nullable ones such
        /// as BranchId below use null.
        /// </summary>
        public Guid AdministrativeDivisionId { get; set; }

        public Guid? BranchId { get; set; }

        public Guid? DutyStationId { get; set; }

        public bool EdmsEnabled { get; set; }

        public string EdmsUrl { get; set; }

        public Guid? EmployerId { get; set; }

        public Guid? EmploymentSectorId { get; set; }

        public Guid EnrollmentRequestId { get; set; }

        /// <summary>
        /// FormattedMemberNumber is stored separately from MemberNumber and is not computed from it
        /// in this class.
        /// </summary>
        public string FormattedMemberNumber { get; set; }

        public Guid? IdentityCardBackSideImageId { get; set; }

        public Guid? IdentityCardFrontSideImageId { get; set; }

        /// <summary>
        /// Individual and non-individual dates are non-nullable and default to DateTime.MinValue,
        /// whichever kind of customer this is.
        /// </summary>
        public DateTime IndividualBirthDate { get; set; }

        public int IndividualDisabilityType { get; set; }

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

        public int IndividualSalutation { get; set; }

        public int IndividualType { get; set; }

        public bool IsLocked { get; set; }

        public int MemberNumber { get; set; }

        /// <summary>
        /// MembershipClassCustomerType is a byte, while the other coded fields are ints.
        /// </summary>
        public byte MembershipClassCustomerType { get; set; }

        /// <summary>
        /// The MembershipClass-prefixed fields are flattened values kept beside MembershipClassId.
        /// </summary>
        public bool MembershipClassEnableMembershipTextAlerts { get; set; }

        public bool MembershipClassEnforceInvestmentProductExemptions { get; set; }

        public Guid? MembershipClassId { get; set; }

        /// <summary>
        /// MembershipStatus and RecordStatus are stored as ints; their text comes from the
        /// description properties at the end.
        /// </summary>
        public int MembershipStatus { get; set; }

        public DateTime NonIndividualDateEstablished { get; set; }

        public string NonIndividualDescription { get; set; }

        public string NonIndividualRegistrationNumber { get; set; }

        public string OriginIdentifier { get; set; }

        public string PaddedAccountNumber { get; set; }

        public string PaddedSerialNumber { get; set; }

        public Guid? PassportImageId { get; set; }

        public string PersonalFileNumber { get; set; }

        public string PersonalIdentificationNumber { get; set; }

        public string RecruitedBy { get; set; }

        public string Reference1 { get; set; }

        public string Reference2 { get; set; }

        public string Reference3 { get; set; }

        public DateTime RegistrationDate { get; set; }

        public Guid RelationshipManagerId { get; set; }

        public int SerialNumber { get; set; }

        public Guid? SignatureImageId { get; set; }

        public bool TransferDeceasedBalances { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
        public Guid? BranchNumberingSeriesId { get; set; }

        public Guid? DividendCodeId { get; set; }

        public Guid? ElectoralZoneId { get; set; }

        /// <summary>
        /// FullName and IdentificationNumber are stored strings, not computed from the name or ID
        /// fields here.
        /// </summary>
        public string FullName { get; set; }

        public string IdentificationNumber { get; set; }

        public int IndividualEducationLevel { get; set; }

        public int IndividualRetirementAge { get; set; }

        public bool InhibitGuaranteeing { get; set; }

        public bool IsTaxExempt { get; set; }

        public Guid? MembershipClassNumberingSeriesId { get; set; }

        /// <summary>
        /// This is the only nullable date here, so a missing termination date is null rather than
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? MembershipTerminationDate { get; set; }

        /// <summary>
        /// A decimal keeps the contribution exact in base ten.
        /// </summary>
        public decimal MonthlyContribution { get; set; }

        public int NonIndividualMeetingDayOfWeek { get; set; }

        public int NonIndividualMeetingFrequency { get; set; }

        public string NonIndividualMeetingPlace { get; set; }

        /// <summary>
        /// Meeting time is a string and meeting day and frequency are ints, so no time format is
        /// checked.
        /// </summary>
        public string NonIndividualMeetingTime { get; set; }

        public string NonIndividualRegistrationSerialNumber { get; set; }

        public int Origin { get; set; }

        public string PayrollNumbers { get; set; }

        public int RecordStatus { get; set; }

        public string Remarks { get; set; }

        public bool MembershipClassEnforceRetirementAge { get; set; }

        public Guid? MembershipClassPrincipalInvestmentProductId { get; set; }

        public int MembershipPeriod { get; set; }

        public string MembershipStatusDescription
        {
            // Casts the int to the MembershipStatus enum, a cast that succeeds for any int, and
            // asks EnumHelper.GetDescription for its text; the value is recomputed on each read.
            get { return EnumHelper.GetDescription((MembershipStatus)MembershipStatus); }
        }

        public string RecordStatusDescription
        {
            // Same as above for RecordStatus: the int is cast to the RecordStatus enum and
            // described on each read.
            get { return EnumHelper.GetDescription((RecordStatus)RecordStatus); }
        }
    }
}

/*
 * Flattens one request to activate an alternate channel for a customer into a single bindable
 * object. It holds three payloads side by side: the request's own, a ConsumerToBusiness payment
 * and a population register record, each with its own Levenshtein score fields. The customer's
 * recorded names, identity number, year of birth, branch and membership class threshold sit next
 * to them. Alongside these are an overall score, two KYC bypass flags, IPN and third-party
 * notification payloads, and the request's status and remarks.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class AlternateChannelActivationRequestDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public string ActivationRequestPayloadFirstName { get; set; }

        public string ActivationRequestPayloadIdentityNumber { get; set; }

        public string ActivationRequestPayloadLastName { get; set; }

        /// <summary>
        /// The LevenshteinScore fields come in threes: an input value, a test value and a
        /// percentage. The same three recur for the ConsumerToBusiness and PopulationRegister
        /// payloads. Levenshtein distance is an edit distance between two strings.
        /// </summary>
        public string ActivationRequestPayloadLevenshteinScoreInputValue { get; set; }

        /// <summary>
        /// Nullable, so a payload with no stored score stays null rather than reading as a score of
        /// 0.
        /// </summary>
        public double? ActivationRequestPayloadLevenshteinScorePercentage { get; set; }

        public string ActivationRequestPayloadLevenshteinScoreTestValue { get; set; }

        public string ActivationRequestPayloadMiddleName { get; set; }

        public int ActivationRequestPayloadOrigin { get; set; }

        /// <summary>
        /// A string here, while ConsumerToBusinessPayloadOriginIdentifier is a nullable Guid, so
        /// the two origin identifiers are not interchangeable types.
        /// </summary>
        public string ActivationRequestPayloadOriginIdentifier { get; set; }

        public string ActivationRequestPayloadTransactionCode { get; set; }

        public string ActivationRequestPayloadYearOfBirth { get; set; }

        public int AlternateChannelType { get; set; }

        public string AlternateChannelTypeDescription { get; set; }

        public string BillReference { get; set; }

        /// <summary>
        /// Two independent flags stored separately, so setting one bypass leaves the other
        /// unchanged.
        /// </summary>
        public bool BypassIprsKYCValidation { get; set; }

        public bool BypassMpesaKYCValidation { get; set; }

        public string ConsumerToBusinessPayloadBillRefNumber { get; set; }

        public string ConsumerToBusinessPayloadBusinessShortCode { get; set; }

        public string ConsumerToBusinessPayloadKYCInfo { get; set; }

        public string ConsumerToBusinessPayloadLevenshteinScoreInputValue { get; set; }

        public double? ConsumerToBusinessPayloadLevenshteinScorePercentage { get; set; }

        public string ConsumerToBusinessPayloadLevenshteinScoreTestValue { get; set; }

        public string ConsumerToBusinessPayloadMSISDN { get; set; }

        public Guid? ConsumerToBusinessPayloadOriginIdentifier { get; set; }

        public int ConsumerToBusinessPayloadStatus { get; set; }

        public decimal ConsumerToBusinessPayloadTransAmount { get; set; }

        public string ConsumerToBusinessPayloadTransID { get; set; }

        /// <summary>
        /// A non-nullable DateTime, so an unset value reads as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime ConsumerToBusinessPayloadTransTime { get; set; }

        public string CustomerAddressMobileLine { get; set; }

        public Guid CustomerBranchId { get; set; }

        public Guid CustomerId { get; set; }

        public string CustomerIdentificationNumber { get; set; }

        public string CustomerIndividualFirstName { get; set; }

        public string CustomerIndividualLastName { get; set; }

        public Guid? CustomerMembershipClassId { get; set; }

        /// <summary>
        /// A plain double, not nullable like the payload percentages, so a class with no threshold
        /// set reads as 0 even though CustomerMembershipClassId itself may be null.
        /// </summary>
        public double CustomerMembershipClassKYCScoreThreshold { get; set; }

        public string CustomerYearOfBirth { get; set; }

        public bool IPNEnabled { get; set; }

        public string IPNResponse { get; set; }

        public int IPNStatus { get; set; }

        public bool IsThirdPartyNotified { get; set; }

        /// <summary>
        /// Outgoing payloads are kept as a plain-text and cipher-text pair; the third-party
        /// notification has its own pair further down.
        /// </summary>
        public string OutgoingCipherTextPayload { get; set; }

        public string OutgoingPlainTextPayload { get; set; }

        /// <summary>
        /// Stored as a plain double next to the three nullable per-payload percentages; nothing in
        /// this class computes it from them.
        /// </summary>
        public double OverallScore { get; set; }

        /// <summary>
        /// All four PopulationRegisterPayload dates are non-nullable, so a missing date of death or
        /// expiry reads as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime PopulationRegisterPayloadDateOfBirth { get; set; }

        public DateTime PopulationRegisterPayloadDateOfDeath { get; set; }

        public DateTime PopulationRegisterPayloadDateOfExpiry { get; set; }

        public DateTime PopulationRegisterPayloadDateOfIssue { get; set; }

        public string PopulationRegisterPayloadFirstName { get; set; }

        public int PopulationRegisterPayloadGender { get; set; }

        public string PopulationRegisterPayloadIDNumber { get; set; }

        public string PopulationRegisterPayloadLevenshteinScoreInputValue { get; set; }

        public double? PopulationRegisterPayloadLevenshteinScorePercentage { get; set; }

        public string PopulationRegisterPayloadLevenshteinScoreTestValue { get; set; }

        public string PopulationRegisterPayloadOtherName { get; set; }

        public string PopulationRegisterPayloadSerialNumber { get; set; }

        public int PopulationRegisterPayloadStatus { get; set; }

        public string PopulationRegisterPayloadSurname { get; set; }

        public string RejectionRemarks { get; set; }

        /// <summary>
        /// Status, IPNStatus and the two payload statuses are separate int fields, so each stage
        /// keeps its own state.
        /// </summary>
        public int Status { get; set; }

        public string ThirdPartyNotificationOutgoingCipherTextPayload { get; set; }

        public string ThirdPartyNotificationOutgoingPlainTextPayload { get; set; }

        public string ThirdPartyNotificationResponse { get; set; }

        public string VerificationRemarks { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}

/*
 * Carries an insurance claim linked to an insurance client, with risk and validity flags, three
 * payout amounts named in cents, the claim's dates and third-party notification fields.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.BancassuranceModule
{
    public class InsuranceClaimDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid InsuranceClientId { get; set; }

        public string ThirdPartyReference { get; set; }

        public string RelationToMainMember { get; set; }

        public string Status { get; set; }

        public string Feedback { get; set; }

        public bool Open { get; set; }

        public string EditorGuid { get; set; }

        public string EditorFullName { get; set; }

        public bool CustomerIsHighRisk { get; set; }

        public DateTime ReceivedTime { get; set; }

        public bool UssdInitiated { get; set; }

        public bool HighRisk { get; set; }

        public bool BirthCertificateValid { get; set; }

        /// <summary>
        /// Payouts are named in cents but held as decimals, so a payout of 150.00 would be stored
        /// as 15000.
        /// </summary>
        public decimal UpsellPayOutInCents { get; set; }

        public decimal LoyaltyPayOutInCents { get; set; }

        public decimal PayOutInCents { get; set; }

        public bool IsThirdPartyNotified { get; set; }

        public string ThirdPartyResponse { get; set; }

        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// ClaimBenefitType is an int code, while Status stays a string.
        /// </summary>
        public int ClaimBenefitType { get; set; }

        /// <summary>
        /// Every date here is non-nullable, so an unset one holds DateTime.MinValue rather than
        /// null, for example a claim with no hospital stay.
        /// </summary>
        public DateTime DeathDate { get; set; }

        public DateTime EndDate { get; set; }

        public DateTime EventDate { get; set; }

        public DateTime HospitalAdmissionDate { get; set; }

        public DateTime HospitalDischargeDate { get; set; }

        public string InsuranceClientThirdPartyReference { get; set; }

        public DateTime StartDate { get; set; }

        public string CreatedBy { get; set; }
    }
}

/*
 * Persistent insurance claim lodged for an insurance client. It holds the third party's reference,
 * claim benefit type, relation to the main member, event and hospital dates, status and feedback
 * text, editor details, risk and certificate flags, payout amounts in cents, and third-party
 * notification state.
 */
using System;
using Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsuranceClientAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsuranceClaimAgg
{
    public class InsuranceClaim : Entity
    {
        public Guid InsuranceClientId { get; set; }

        public virtual InsuranceClient InsuranceClient { get; set; }

        public string ThirdPartyReference { get; set; }

        public int ClaimBenefitType { get; set; }

        public string RelationToMainMember { get; set; }

        /// <summary>
        /// None of the dates is nullable, so a claim without, say, a death or hospital date still
        /// carries a DateTime, which is DateTime.MinValue by default.
        /// </summary>
        public DateTime DeathDate { get; set; }

        public DateTime EventDate { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public DateTime HospitalAdmissionDate { get; set; }

        public DateTime HospitalDischargeDate { get; set; }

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

        public decimal UpsellPayOutInCents { get; set; }

        public decimal LoyaltyPayOutInCents { get; set; }

        public decimal PayOutInCents { get; set; }

        /// <summary>
        /// InsuranceClaimSpecifications.ThirdPartyNotifiableQueries selects claims whose flag is
        /// still false.
        /// </summary>
        public bool IsThirdPartyNotified { get; set; }

        public string ThirdPartyResponse { get; set; }
    }
}

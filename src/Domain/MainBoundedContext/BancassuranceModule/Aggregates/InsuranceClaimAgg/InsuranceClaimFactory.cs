/*
 * Builds an InsuranceClaim from one argument per scalar property, then gives it a fresh identity.
 */
using System;

namespace Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsuranceClaimAgg
{
    public static class InsuranceClaimFactory
    {
        public static InsuranceClaim CreateInsuranceClaim(Guid insuranceClientId, string thirdPartyReference, int claimBenefitType, string relationToMainMember,
            DateTime deathDate, DateTime eventDate, DateTime startDate, DateTime endDate, DateTime hospitalAdmissionDate, DateTime hospitalDischargeDate,
            string status, string feedback, bool open, string editorGuid, string editorFullName, bool customerIsHighRisk, DateTime receivedTime,
            bool ussdInitiated, bool highRisk, bool birthCertificateValid, decimal upsellPayOutInCents, decimal loyaltyPayOutInCents, decimal payOutInCents,
            bool isThirdPartyNotified, string thirdPartyResponse)
        {
            // The object initializer copies all 25 arguments one to one into the matching
            // properties. Nothing is validated, so null strings, default dates and negative cent
            // amounts pass through unchanged. Only InsuranceClientId is set, so the
            // InsuranceClient navigation on the new claim reads null until it is loaded or
            // assigned.
            var insuranceClaim = new InsuranceClaim
            {
                InsuranceClientId = insuranceClientId,
                ThirdPartyReference = thirdPartyReference,
                ClaimBenefitType = claimBenefitType,
                RelationToMainMember = relationToMainMember,
                DeathDate = deathDate,
                EventDate = eventDate,
                StartDate = startDate,
                EndDate = endDate,
                HospitalAdmissionDate = hospitalAdmissionDate,
                HospitalDischargeDate = hospitalDischargeDate,
                Status = status,
                Feedback = feedback,
                Open = open,
                EditorGuid = editorGuid,
                EditorFullName = editorFullName,
                CustomerIsHighRisk = customerIsHighRisk,
                ReceivedTime = receivedTime,
                UssdInitiated = ussdInitiated,
                HighRisk = highRisk,
                BirthCertificateValid = birthCertificateValid,
                UpsellPayOutInCents = upsellPayOutInCents,
                LoyaltyPayOutInCents = loyaltyPayOutInCents,
                PayOutInCents = payOutInCents,
                IsThirdPartyNotified = isThirdPartyNotified,
                ThirdPartyResponse = thirdPartyResponse
            };

            // The identity is generated after the initializer, which sets no id of its own; the
            // claim is returned without being saved.
            insuranceClaim.GenerateNewIdentity();

            return insuranceClaim;
        }
    }
}

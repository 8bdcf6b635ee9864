/*
 * Builds an EnrollmentRequest by copying each argument into the matching property, then generating
 * a new identity. Fields the factory does not take keep their defaults, such as SerialNumber,
 * Status, Origin, image Ids and the audit and authorization fields. A new request therefore has
 * SerialNumber 0 and Status 0.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.EnrollmentRequestAgg
{
    public static class EnrollmentRequestFactory
    {
        /// <summary>
        /// Individual and NonIndividual are both accepted and stored as given; nothing here
        /// requires one of them to be null.
        /// </summary>
        public static EnrollmentRequest CreateEnrollmentRequest(Guid? employerId, Guid? dutyStationId, Guid? administrativeDivisionId, Guid? employmentSectorId, Guid? relationshipManagerId, Guid? membershipClassId, Guid? electoralZoneId,
            string personalFileNumber, string personalIdentificationNumber, string payrollNumbers, Individual individual, NonIndividual nonIndividual, Address address, decimal monthlyContribution,
            DateTime? enrollmentDate, string recruitedBy, string remarks, bool bypassIprsKYCValidation, bool bypassMpesaKYCValidation, string transID, PopulationRegisterPayload populationRegisterPayload, ConsumerToBusinessPayload consumerToBusinessPayload)
        {
            var enrollmentRequest = new EnrollmentRequest
            {
                EmployerId = employerId,
                DutyStationId = dutyStationId,
                AdministrativeDivisionId = administrativeDivisionId,
                EmploymentSectorId = employmentSectorId,
                RelationshipManagerId = relationshipManagerId,
                MembershipClassId = membershipClassId,
                ElectoralZoneId = electoralZoneId,
                PersonalFileNumber = personalFileNumber,
                PersonalIdentificationNumber = personalIdentificationNumber,
                PayrollNumbers = payrollNumbers,
                Individual = individual,
                NonIndividual = nonIndividual,
                Address = address,
                MonthlyContribution = monthlyContribution,
                EnrollmentDate = enrollmentDate,
                RecruitedBy = recruitedBy,
                Remarks = remarks,
                BypassIprsKYCValidation = bypassIprsKYCValidation,
                BypassMpesaKYCValidation = bypassMpesaKYCValidation,
                TransID = transID,
                PopulationRegisterPayload = populationRegisterPayload,
                ConsumerToBusinessPayload = consumerToBusinessPayload
            };

            // The identity is assigned last and is not taken from any argument.
            // EnrollmentRequestEqualityComparer ignores it and compares SerialNumber instead.
            enrollmentRequest.GenerateNewIdentity();

            return enrollmentRequest;
        }
    }
}

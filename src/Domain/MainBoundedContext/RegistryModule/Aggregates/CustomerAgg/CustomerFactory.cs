/*
 * Assembles a new customer from its reference keys, identifiers, Individual or NonIndividual
 * details, address, registration date and remarks, then calls GenerateNewIdentity before returning
 * it.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg
{
    public static class CustomerFactory
    {
        /// <summary>
        /// Both Individual and NonIndividual are accepted and neither is required. FullName and
        /// IdentificationNumber read whichever one is present.
        /// </summary>
        public static Customer CreateCustomer(Guid? branchId, Guid? employerId, Guid? dutyStationId, Guid? administrativeDivisionId, Guid? enrollmentRequestId, Guid? employmentSectorId, Guid? relationshipManagerId, Guid? membershipClassId, Guid? electoralZoneId, Guid? dividendCodeId, string personalFileNumber, string personalIdentificationNumber, Individual individual, NonIndividual nonIndividual, Address address, DateTime? registrationDate, string recruitedBy, string remarks)
        {
            // Values that are not passed keep their defaults. SerialNumber, MemberNumber,
            // RecordStatus, MembershipStatus, Origin and MonthlyContribution are 0, AccountNumber
            // and the image ids are null, and neither lock flag is set.
            var customer = new Customer
            {
                BranchId = branchId,
                EmployerId = employerId,
                DutyStationId = dutyStationId,
                AdministrativeDivisionId = administrativeDivisionId,
                EnrollmentRequestId = enrollmentRequestId,
                EmploymentSectorId = employmentSectorId,
                RelationshipManagerId = relationshipManagerId,
                MembershipClassId = membershipClassId,
                ElectoralZoneId = electoralZoneId,
                DividendCodeId = dividendCodeId,
                PersonalFileNumber = personalFileNumber,
                PersonalIdentificationNumber = personalIdentificationNumber,
                Individual = individual,
                NonIndividual = nonIndividual,
                Address = address,
                RegistrationDate = registrationDate,
                RecruitedBy = recruitedBy,
                Remarks = remarks
            };

            customer.GenerateNewIdentity();

            return customer;
        }
    }
}

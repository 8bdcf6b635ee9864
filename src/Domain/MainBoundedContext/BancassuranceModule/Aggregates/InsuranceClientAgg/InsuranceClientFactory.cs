/*
 * Builds an InsuranceClient from its type, category, optional customer id, the two identity value
 * objects, address, personal identification number and registration date, then assigns a fresh
 * identity. SerialNumber stays 0 and every flag, including IsActive and IsLocked, starts false.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsuranceClientAgg
{
    public static class InsuranceClientFactory
    {
        public static InsuranceClient CreateInsuranceClient(int type, int category, Guid? customerId, Individual individual, NonIndividual nonIndividual,
            Address address, string personalIdentificationNumber, DateTime registrationDate)
        {
            var insuranceClient = new InsuranceClient
            {
                Type = type,
                Category = category,
                CustomerId = customerId,
                Individual = individual,
                NonIndividual = nonIndividual,
                Address = address,
                PersonalIdentificationNumber = personalIdentificationNumber,
                RegistrationDate = registrationDate
            };

            insuranceClient.GenerateNewIdentity();

            return insuranceClient;
        }
    }
}

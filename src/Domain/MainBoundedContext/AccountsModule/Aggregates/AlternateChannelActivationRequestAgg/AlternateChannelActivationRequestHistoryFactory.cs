using System;
using Domain.MainBoundedContext.ValueObjects;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.AlternateChannelActivationRequestAgg
{
    /// <summary>
    /// A history keeps its own copies of the request's payloads, since the request it replaces is removed in the same unit of work.
    /// </summary>
    public static class AlternateChannelActivationRequestHistoryFactory
    {
        public static AlternateChannelActivationRequestHistory CreateAlternateChannelActivationRequestHistory(Guid customerId, bool bypassIprsKYCValidation, bool bypassMpesaKYCValidation,
            int alternateChannelType, string billReference, ActivationRequestPayload activationRequestPayload, PopulationRegisterPayload populationRegisterPayload,
            ConsumerToBusinessPayload consumerToBusinessPayload, ServiceHeader serviceHeader)
        {
            var alternateChannelActivationRequestHistory = new AlternateChannelActivationRequestHistory
            {
                CustomerId = customerId,
                BypassIprsKYCValidation = bypassIprsKYCValidation,
                BypassMpesaKYCValidation = bypassMpesaKYCValidation,
                AlternateChannelType = alternateChannelType,
                BillReference = billReference,
                ActivationRequestPayload = new ActivationRequestPayload(activationRequestPayload.Origin, activationRequestPayload.OriginIdentifier, activationRequestPayload.TransactionCode,
                    activationRequestPayload.IdentityNumber, activationRequestPayload.FirstName, activationRequestPayload.MiddleName, activationRequestPayload.LastName, activationRequestPayload.YearOfBirth,
                    activationRequestPayload.LevenshteinScoreInputValue, activationRequestPayload.LevenshteinScoreTestValue, activationRequestPayload.LevenshteinScorePercentage),
                PopulationRegisterPayload = new PopulationRegisterPayload(populationRegisterPayload.Status, populationRegisterPayload.IDNumber, populationRegisterPayload.SerialNumber,
                    populationRegisterPayload.Gender, populationRegisterPayload.FirstName, populationRegisterPayload.OtherName, populationRegisterPayload.Surname, populationRegisterPayload.DateOfBirth,
                    populationRegisterPayload.DateOfDeath, populationRegisterPayload.DateOfIssue, populationRegisterPayload.DateOfExpiry, populationRegisterPayload.LevenshteinScoreInputValue,
                    populationRegisterPayload.LevenshteinScoreTestValue, populationRegisterPayload.LevenshteinScorePercentage),
                ConsumerToBusinessPayload = new ConsumerToBusinessPayload(consumerToBusinessPayload.Status, consumerToBusinessPayload.MSISDN, consumerToBusinessPayload.BusinessShortCode,
                    consumerToBusinessPayload.TransID, consumerToBusinessPayload.TransAmount, consumerToBusinessPayload.TransTime, consumerToBusinessPayload.BillRefNumber, consumerToBusinessPayload.KYCInfo,
                    consumerToBusinessPayload.OriginIdentifier, consumerToBusinessPayload.LevenshteinScoreInputValue, consumerToBusinessPayload.LevenshteinScoreTestValue, consumerToBusinessPayload.LevenshteinScorePercentage),
                CreatedBy = serviceHeader.ApplicationUserName
            };

            alternateChannelActivationRequestHistory.GenerateNewIdentity();

            return alternateChannelActivationRequestHistory;
        }
    }
}

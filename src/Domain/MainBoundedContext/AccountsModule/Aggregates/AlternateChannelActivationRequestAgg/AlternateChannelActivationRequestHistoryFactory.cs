/*
 * Builds a history record from the given request fields, stamps CreatedBy with the application
 * user name from the service header, and then gives it a new identity.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.AlternateChannelActivationRequestAgg
{
    public static class AlternateChannelActivationRequestHistoryFactory
    {
        public static AlternateChannelActivationRequestHistory CreateAlternateChannelActivationRequestHistory(Guid customerId, bool bypassIprsKYCValidation, bool bypassMpesaKYCValidation,
            int alternateChannelType, string billReference, ActivationRequestPayload activationRequestPayload, PopulationRegisterPayload populationRegisterPayload,
            ConsumerToBusinessPayload consumerToBusinessPayload, ServiceHeader serviceHeader)
        {
            // serviceHeader must not be null, since its ApplicationUserName is read while the
            // object is built.
            var alternateChannelActivationRequestHistory = new AlternateChannelActivationRequestHistory
            {
                CustomerId = customerId,
                BypassIprsKYCValidation = bypassIprsKYCValidation,
                BypassMpesaKYCValidation = bypassMpesaKYCValidation,
                AlternateChannelType = alternateChannelType,
                BillReference = billReference,
                ActivationRequestPayload = activationRequestPayload,
                PopulationRegisterPayload = populationRegisterPayload,
                ConsumerToBusinessPayload = consumerToBusinessPayload,
                CreatedBy = serviceHeader.ApplicationUserName
            };

            // Status, IPN and notification fields are not copied here and start at their defaults,
            // so a caller that needs them must set them afterwards.
            alternateChannelActivationRequestHistory.GenerateNewIdentity();

            return alternateChannelActivationRequestHistory;
        }
    }
}

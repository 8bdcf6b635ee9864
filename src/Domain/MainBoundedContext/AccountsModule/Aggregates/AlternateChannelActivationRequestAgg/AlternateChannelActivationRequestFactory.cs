/*
 * Builds a new activation request from the customer, KYC-bypass flags, channel type, bill
 * reference and the three payloads, then gives it a new identity.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.AlternateChannelActivationRequestAgg
{
    public static class AlternateChannelActivationRequestFactory
    {
        public static AlternateChannelActivationRequest CreateAlternateChannelActivationRequest(Guid customerId, bool bypassIprsKYCValidation, bool bypassMpesaKYCValidation,
            int alternateChannelType, string billReference, ActivationRequestPayload activationRequestPayload, PopulationRegisterPayload populationRegisterPayload,
            ConsumerToBusinessPayload consumerToBusinessPayload)
        {
            // Status, IPN and notification fields keep their defaults: zero bytes, false flags and
            // null strings.
            var alternateChannelActivationRequest = new AlternateChannelActivationRequest
            {
                CustomerId = customerId,
                BypassIprsKYCValidation = bypassIprsKYCValidation,
                BypassMpesaKYCValidation = bypassMpesaKYCValidation,
                AlternateChannelType = alternateChannelType,
                BillReference = billReference,
                ActivationRequestPayload = activationRequestPayload,
                PopulationRegisterPayload = populationRegisterPayload,
                ConsumerToBusinessPayload = consumerToBusinessPayload
            };

            // IsThirdPartyNotified starts false, so the request matches
            // ThirdPartyNotifiableAlternateChannelActivationRequests for its type until that flag
            // is set or the days cap passes.
            alternateChannelActivationRequest.GenerateNewIdentity();

            return alternateChannelActivationRequest;
        }
    }
}

/*
 * Builds an InsuranceClaimCallback by copying the six arguments into their properties, then
 * assigns a fresh identity. The InsuranceClient navigation stays null, so MSISDN on the new object
 * returns null until the client is loaded or assigned.
 */
using System;

namespace Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsuranceClaimCallbackAgg
{
    public static class InsuranceClaimCallbackFactory
    {
        public static InsuranceClaimCallback CreateInsuranceClaimCallback(Guid insuranceClientId, string thirdPartyReference, int count, bool open,
            bool isThirdPartyNotified, string thirdPartyResponse)
        {
            var insuranceClaimCallback = new InsuranceClaimCallback
            {
                InsuranceClientId = insuranceClientId,
                ThirdPartyReference = thirdPartyReference,
                Count = count,
                Open = open,
                IsThirdPartyNotified = isThirdPartyNotified,
                ThirdPartyResponse = thirdPartyResponse
            };

            insuranceClaimCallback.GenerateNewIdentity();

            return insuranceClaimCallback;
        }
    }
}

/*
 * Builds an insurance payment by copying every argument onto its matching property, then generates
 * its identity.
 */
using System;

namespace Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsurancePaymentAgg
{
    public static class InsurancePaymentFactory
    {
        /// <summary>
        /// Amounts are stored without conversion, so callers must already supply them in cents.
        /// </summary>
        public static InsurancePayment CreateInsurancePayment(Guid insurancePolicyId, string thirdPartyReference, string channel, decimal amountInCents,
            decimal amountReceivedInCents, string mnoReference, string status, string subChannel, string processingStatus, bool isThirdPartyNotified,
            string thirdPartyResponse)
        {
            var insurancePayment = new InsurancePayment
            {
                InsurancePolicyId = insurancePolicyId,
                ThirdPartyReference = thirdPartyReference,
                Channel = channel,
                AmountInCents = amountInCents,
                AmountReceivedInCents = amountReceivedInCents,
                MNOReference = mnoReference,
                Status = status,
                SubChannel = subChannel,
                ProcessingStatus = processingStatus,
                IsThirdPartyNotified = isThirdPartyNotified,
                ThirdPartyResponse = thirdPartyResponse
            };

            // The identity is generated after the initializer runs. No property set above reads
            // it, so this order does not change the copied values.
            insurancePayment.GenerateNewIdentity();

            return insurancePayment;
        }
    }
}

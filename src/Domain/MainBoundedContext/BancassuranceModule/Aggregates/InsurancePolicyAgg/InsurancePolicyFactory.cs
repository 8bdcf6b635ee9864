/*
 * Creates an insurance policy by copying each of its twenty-three arguments onto the matching
 * property, then generates the identity.
 */
using System;

namespace Domain.MainBoundedContext.BancassuranceModule.Aggregates.InsurancePolicyAgg
{
    public static class InsurancePolicyFactory
    {
        /// <summary>
        /// Many neighbouring parameters share a type, in runs of strings and bools, so callers must
        /// pass them in exact order. A swapped pair such as active and debit still compiles.
        /// </summary>
        public static InsurancePolicy CreateInsurancePolicy(Guid insuranceClientId, string thirdPartyReference, string channel, string status, bool active, bool debit,
            string policyNumber, string productGuid, string productName, string productType, string productCoverType, bool productVariableBenefit,
            bool productFixedBenefit, bool productCashbackEnabled, bool hasCoolOff, string paymentMethod, decimal balanceInCents, decimal amount,
            string productCode, string exceptionMessage, bool cancelled, bool isThirdPartyNotified, string thirdPartyResponse)
        {
            // No argument is checked or given a default; nulls and any mix of status and flags are
            // stored as given.
            var insurancePolicy = new InsurancePolicy
            {
                InsuranceClientId = insuranceClientId,
                ThirdPartyReference = thirdPartyReference,
                Channel = channel,
                Status = status,
                Active = active,
                Debit = debit,
                PolicyNumber = policyNumber,
                ProductGuid = productGuid,
                ProductName = productName,
                ProductType = productType,
                ProductCoverType = productCoverType,
                ProductVariableBenefit = productVariableBenefit,
                ProductFixedBenefit = productFixedBenefit,
                ProductCashbackEnabled = productCashbackEnabled,
                HasCoolOff = hasCoolOff,
                PaymentMethod = paymentMethod,
                BalanceInCents = balanceInCents,
                Amount = amount,
                ProductCode = productCode,
                ExceptionMessage = exceptionMessage,
                Cancelled = cancelled,
                IsThirdPartyNotified = isThirdPartyNotified,
                ThirdPartyResponse = thirdPartyResponse
            };

            // The identity is generated after the initializer, and nothing set above reads it.
            insurancePolicy.GenerateNewIdentity();

            return insurancePolicy;
        }
    }
}

/*
 * Creates an exemption for the given customer and transaction code and assigns it a new identity.
 * It does not check for an existing exemption with the same pair.
 */
using System;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.BiometricExemptionAgg
{
    public static class BiometricExemptionFactory
    {
        public static BiometricExemption CreateBiometricExemption(Guid customerId, int transactionCode)
        {
            var biometricExemption = new BiometricExemption { CustomerId = customerId, TransactionCode = transactionCode };

            biometricExemption.GenerateNewIdentity();

            return biometricExemption;
        }
    }
}

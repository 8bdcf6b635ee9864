/*
 * Creates a FingerprintBiometricRegister for a customer with a preferred finger and remarks, and
 * generates its identity; the register starts unlocked.
 */
using System;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.FingerprintBiometricRegisterAgg
{
    public static class FingerprintBiometricRegisterFactory
    {
        public static FingerprintBiometricRegister CreateFingerprintBiometricRegister(Guid customerId, int preferredFingerDigit, string remarks)
        {
            var fingerprintBiometricRegister = new FingerprintBiometricRegister { CustomerId = customerId, PreferredFingerDigit = preferredFingerDigit, Remarks = remarks };

            fingerprintBiometricRegister.GenerateNewIdentity();

            return fingerprintBiometricRegister;
        }
    }
}

/*
 * Filters fingerprint specimens either by the register they belong to, or by register and finger
 * digit together.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.FingerprintSpecimenAgg
{
    public static class FingerprintSpecimenSpecifications
    {
        public static Specification<FingerprintSpecimen> FingerprintSpecimenWithFingerprintBiometricRegisterId(Guid fingerprintBiometricRegisterId)
        {
            return new DirectSpecification<FingerprintSpecimen>(c => c.FingerprintBiometricRegisterId == fingerprintBiometricRegisterId);
        }

        /// <summary>
        /// Both conditions must hold, so this narrows one register's specimens to those recorded
        /// for a single finger digit.
        /// </summary>
        public static Specification<FingerprintSpecimen> FingerprintSpecimenWithFingerprintBiometricRegisterIdAndFingerDigit(Guid fingerprintBiometricRegisterId, int fingerDigit)
        {
            return new DirectSpecification<FingerprintSpecimen>(c => c.FingerprintBiometricRegisterId == fingerprintBiometricRegisterId && c.FingerDigit == fingerDigit);
        }
    }
}

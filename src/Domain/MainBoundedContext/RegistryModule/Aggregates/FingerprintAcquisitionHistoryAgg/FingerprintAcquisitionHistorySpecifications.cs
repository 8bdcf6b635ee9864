/*
 * Builds a filter that keeps the acquisition history of one fingerprint register, matched by exact
 * FingerprintBiometricRegisterId.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.FingerprintAcquisitionHistoryAgg
{
    public static class FingerprintAcquisitionHistorySpecifications
    {
        public static Specification<FingerprintAcquisitionHistory> FingerprintAcquisitionHistoryWithFingerprintBiometricRegisterId(Guid fingerprintBiometricRegisterId)
        {
            return new DirectSpecification<FingerprintAcquisitionHistory>(c => c.FingerprintBiometricRegisterId == fingerprintBiometricRegisterId);
        }
    }
}

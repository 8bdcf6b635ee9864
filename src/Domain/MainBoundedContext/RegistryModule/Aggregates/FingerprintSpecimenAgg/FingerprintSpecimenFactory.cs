/*
 * Creates a FingerprintSpecimen for a register and finger. It passes the caller's newId to
 * ChangeCurrentIdentity rather than generating an Id, and the template fields stay at their
 * defaults.
 */
using System;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.FingerprintSpecimenAgg
{
    public static class FingerprintSpecimenFactory
    {
        public static FingerprintSpecimen CreateFingerprintSpecimen(Guid parentId, int fingerDigit, Guid newId)
        {
            var fingerprintSpecimen = new FingerprintSpecimen { FingerprintBiometricRegisterId = parentId, FingerDigit = fingerDigit };

            fingerprintSpecimen.ChangeCurrentIdentity(newId);

            return fingerprintSpecimen;
        }
    }
}

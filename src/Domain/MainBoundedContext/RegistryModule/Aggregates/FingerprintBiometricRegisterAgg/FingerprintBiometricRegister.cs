/*
 * A customer's fingerprint register: CustomerId and Customer link it to the customer, and
 * PreferredFingerDigit records which finger to favour. IsLocked changes only through Lock and
 * UnLock.
 */
using System;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.FingerprintBiometricRegisterAgg
{
    public class FingerprintBiometricRegister : Entity
    {
        public Guid CustomerId { get; set; }

        public virtual Customer Customer { get; set; }

        public int PreferredFingerDigit { get; set; }

        public string Remarks { get; set; }

        public bool IsLocked { get; private set; }

        public void Lock()
        {
            IsLocked = true;
        }

        public void UnLock()
        {
            IsLocked = false;
        }
    }
}

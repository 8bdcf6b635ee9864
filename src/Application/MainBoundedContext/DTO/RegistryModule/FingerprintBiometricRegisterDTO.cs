/*
 * Fingerprint register entry for a customer, with the customer's name fields copied in for
 * display, a preferred finger digit code, remarks and a lock flag.
 */
using System;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class FingerprintBiometricRegisterDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid CustomerId { get; set; }

        public string CustomerIndividualFirstName { get; set; }

        public string CustomerIndividualLastName { get; set; }

        public string CustomerNonIndividualDescription { get; set; }

        public int PreferredFingerDigit { get; set; }

        public string Remarks { get; set; }

        public bool IsLocked { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}

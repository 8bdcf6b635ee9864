/*
 * A stored fingerprint specimen for one finger under a biometric register, with its minutiae
 * template format, description, quality and remarks.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.FingerprintSpecimenAgg
{
    public class FingerprintSpecimen : Entity
    {
        public Guid FingerprintBiometricRegisterId { get; set; }

        public int FingerDigit { get; set; }

        public int MinutiaeTemplateFormat { get; set; }

        public string MinutiaeTemplateFormatDesc { get; set; }

        public int MinutiaeTemplateQuality { get; set; }

        public string Remarks { get; set; }
    }
}

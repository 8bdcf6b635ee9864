/*
 * Describes one stored fingerprint specimen under a biometric register entry: the finger digit,
 * the minutiae template format with its description, and template quality, plus remarks and audit
 * fields.
 */
using System;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class FingerprintSpecimenDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid FingerprintBiometricRegisterId { get; set; }

        public int FingerDigit { get; set; }

        public int MinutiaeTemplateFormat { get; set; }

        public string MinutiaeTemplateFormatDesc { get; set; }

        public int MinutiaeTemplateQuality { get; set; }

        public string Remarks { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}

/*
 * Records one fingerprint capture event against a biometric register entry. It stores which finger
 * was captured, the event and template format, and the quality and score figures. It also stores
 * details of the application, user and machine that performed the capture, and it is a plain
 * property bag with no logic.
 */
using System;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class FingerprintAcquisitionHistoryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        /// <summary>
        /// Guid of the biometric register entry that this event belongs to.
        /// </summary>
        public Guid FingerprintBiometricRegisterId { get; set; }

        public Guid BranchId { get; set; }

        public int FingerDigit { get; set; }

        public int AcquisitionEvent { get; set; }

        public string DeviceName { get; set; }

        public int TemplateFormat { get; set; }

        public string TemplateFormatDesc { get; set; }

        /// <summary>
        /// TemplateQuality, AuthenticationScore and QualityThreshold are plain ints; nothing here
        /// compares them or limits their range.
        /// </summary>
        public int TemplateQuality { get; set; }

        public int AuthenticationScore { get; set; }

        public int QualityThreshold { get; set; }

        public string Remarks { get; set; }

        public string ApplicationDisplayName { get; set; }

        public string ApplicationUserName { get; set; }

        public string EnvironmentUserName { get; set; }

        public string EnvironmentMachineName { get; set; }

        public string EnvironmentDomainName { get; set; }

        public string EnvironmentOSVersion { get; set; }

        public string EnvironmentMACAddress { get; set; }

        public string EnvironmentMotherboardSerialNumber { get; set; }

        public string EnvironmentProcessorId { get; set; }

        public string EnvironmentIPAddress { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}

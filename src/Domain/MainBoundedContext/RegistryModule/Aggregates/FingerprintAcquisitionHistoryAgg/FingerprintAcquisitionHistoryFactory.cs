/*
 * Records a fingerprint acquisition event by copying capture, device and environment details into
 * a new FingerprintAcquisitionHistory and generating its identity. Only ApplicationUserName is not
 * taken straight from its argument: when the caller passes null, it falls back to the user named
 * in the service header.
 */
using System;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.FingerprintAcquisitionHistoryAgg
{
    public static class FingerprintAcquisitionHistoryFactory
    {
        /// <summary>
        /// serviceHeader is used only for that fallback. Because ?? evaluates its right side only
        /// when the left is null, the header is read only when applicationUserName is null.
        /// </summary>
        public static FingerprintAcquisitionHistory CreateFingerprintAcquisitionHistory(Guid fingerprintBiometricRegisterId, Guid branchId, int fingerDigit, int acquisitionEvent, string deviceName, int templateFormat, string templateFormatDesc, int templateQuality, int authenticationScore, int qualityThreshold, string remarks, string applicationDisplayName, string applicationUserName, string environmentUserName, string environmentMachineName, string environmentDomainName, string environmentOSVersion, string environmentMACAddress, string environmentMotherboardSerialNumber, string environmentProcessorId, string environmentIPAddress, ServiceHeader serviceHeader)
        {
            // For example, a null applicationUserName with a header user of "clerk" stores
            // "clerk". Any non-null value, even whitespace, is kept as passed.
            var fingerprintAcquisitionHistory = new FingerprintAcquisitionHistory
            {
                FingerprintBiometricRegisterId = fingerprintBiometricRegisterId,
                BranchId = branchId,
                FingerDigit = fingerDigit,
                AcquisitionEvent = acquisitionEvent,
                DeviceName = deviceName,
                TemplateFormat = templateFormat,
                TemplateFormatDesc = templateFormatDesc,
                TemplateQuality = templateQuality,
                AuthenticationScore = authenticationScore,
                QualityThreshold = qualityThreshold,
                Remarks = remarks,
                ApplicationDisplayName = applicationDisplayName,
                ApplicationUserName = applicationUserName ?? serviceHeader.ApplicationUserName,
                EnvironmentUserName = environmentUserName,
                EnvironmentMachineName = environmentMachineName,
                EnvironmentDomainName = environmentDomainName,
                EnvironmentOSVersion = environmentOSVersion,
                EnvironmentMACAddress = environmentMACAddress,
                EnvironmentMotherboardSerialNumber = environmentMotherboardSerialNumber,
                EnvironmentProcessorId = environmentProcessorId,
                EnvironmentIPAddress = environmentIPAddress
            };

            // The identity is generated after all fields are set, so each call yields a new
            // history record.
            fingerprintAcquisitionHistory.GenerateNewIdentity();

            return fingerprintAcquisitionHistory;
        }
    }
}

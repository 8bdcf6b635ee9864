/*
 * Declares the application-service contract for fingerprint biometric registers, their specimens
 * and their acquisition history. Registers can be added, updated, and found in full, by page, by
 * text with an int customerFilter, by identifier or by customer. Specimens are read through a
 * register's identifier or on their own, and a single preferred specimen can be fetched by
 * customerId. Acquisition history entries are added one at a time and read back in pages for each
 * register. All members are synchronous and take a ServiceHeader.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.RegistryModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.RegistryModule.Services
{
    public interface IFingerprintBiometricRegisterAppService
    {
        FingerprintBiometricRegisterDTO AddNewFingerprintBiometricRegister(FingerprintBiometricRegisterDTO fingerprintBiometricRegisterDTO, ServiceHeader serviceHeader);
        bool UpdateFingerprintBiometricRegister(FingerprintBiometricRegisterDTO fingerprintBiometricRegisterDTO, ServiceHeader serviceHeader);
        List<FingerprintBiometricRegisterDTO> FindFingerprintBiometricRegisters(ServiceHeader serviceHeader);
        PageCollectionInfo<FingerprintBiometricRegisterDTO> FindFingerprintBiometricRegisters(int pageIndex, int pageSize, ServiceHeader serviceHeader);
        /// <summary>
        /// The int customerFilter is combined with the text search and the paging arguments.
        /// </summary>
        PageCollectionInfo<FingerprintBiometricRegisterDTO> FindFingerprintBiometricRegisters(string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        FingerprintBiometricRegisterDTO FindFingerprintBiometricRegister(Guid fingerprintBiometricRegisterId, ServiceHeader serviceHeader);
        List<FingerprintBiometricRegisterDTO> FindFingerprintBiometricRegistersByCustomerId(Guid customerId, ServiceHeader serviceHeader);

        bool UpdateFingerprintSpecimen(FingerprintSpecimenDTO fingerprintSpecimenDTO, ServiceHeader serviceHeader);
        List<FingerprintSpecimenDTO> FindFingerprintSpecimens(Guid fingerprintBiometricRegisterId, ServiceHeader serviceHeader);
        FingerprintSpecimenDTO FindFingerprintSpecimen(Guid fingerprintSpecimenId, ServiceHeader serviceHeader);
        /// <summary>
        /// Keyed by customerId, not by a register or specimen identifier, and it returns a single
        /// FingerprintSpecimenDTO.
        /// </summary>
        FingerprintSpecimenDTO FindPreferredFingerprintSpecimen(Guid customerId, ServiceHeader serviceHeader);
        FingerprintAcquisitionHistoryDTO AddNewFingerprintAcquisitionHistory(FingerprintAcquisitionHistoryDTO fingerprintAcquisitionHistoryDTO, ServiceHeader serviceHeader);
        /// <summary>
        /// Pages the history of one register, chosen by fingerprintBiometricRegisterId, using
        /// pageIndex and pageSize.
        /// </summary>
        PageCollectionInfo<FingerprintAcquisitionHistoryDTO> FindFingerprintAcquisitionHistory(Guid fingerprintBiometricRegisterId, int pageIndex, int pageSize, ServiceHeader serviceHeader);
    }
}

/*
 * Declares the synchronous contract for a customer's biometric exemption DTOs: a bulk collection
 * update reporting a bool, and lookups by customer Guid. Every member takes a ServiceHeader.
 */
namespace Application.MainBoundedContext.RegistryModule.Services
{
    using Application.MainBoundedContext.DTO.RegistryModule;
    using Infrastructure.Crosscutting.Framework.Utils;
    using System;
    using System.Collections.Generic;

    public interface IBiometricExemptionAppService
    {
        bool UpdateBiometricExemptionCollection(Guid customerId, List<BiometricExemptionDTO> biometricExemptionCollection, ServiceHeader serviceHeader);

        List<BiometricExemptionDTO> FindBiometricExemptionCollection(Guid customerId, ServiceHeader serviceHeader);
        List<BiometricExemptionDTO> FindBiometricExemptionCollection(Guid customerId, int biometricExemptionType, ServiceHeader serviceHeader);
        /// <summary>
        /// Shares its signature with the typed lookup above, so only the name separates the cached
        /// form.
        /// </summary>
        List<BiometricExemptionDTO> FindCachedBiometricExemptionCollection(Guid customerId, int biometricExemptionType, ServiceHeader serviceHeader);
    }
}

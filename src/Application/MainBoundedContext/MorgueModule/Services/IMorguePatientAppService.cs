/*
 * Declares the application-service contract for morgue patients and the records attached to each
 * one: a list of morgue services and a list of next of kin, both read and replaced by patient id.
 * Beyond add, update, lookup by id and a filtered paged search, it covers releasing a patient and
 * reading a patient's available balance.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.MorgueModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.MorgueModule.Services
{
    public interface IMorguePatientAppService
    {
        Task<MorguePatientDTO> AddNewMorguePatientAsync(MorguePatientDTO morguePatientDTO, ServiceHeader serviceHeader);
        Task<bool> UpdateMorguePatientAsync(MorguePatientDTO morguePatientDTO, ServiceHeader serviceHeader);
        /// <summary>
        /// Release needs a branch id and a module navigation item code besides the patient DTO, so
        /// the caller must supply both.
        /// </summary>
        Task<bool> ReleaseMorguePatientAsync(MorguePatientDTO morguePatientDTO, Guid branchId, int moduleNavigationItemCode, ServiceHeader serviceHeader);
        Task<MorguePatientDTO> FindMorguePatientAsync(Guid morguePatientId, ServiceHeader serviceHeader);
        /// <summary>
        /// This is the only member of this interface that is not asynchronous; it returns the
        /// balance directly as a decimal.
        /// </summary>
        decimal FindMorguePatientAvailableBalance(MorguePatientDTO morguePatientDTO, ServiceHeader serviceHeader);
        Task<PageCollectionInfo<MorguePatientDTO>> FindMorguePatientsAsync(string text, int morguePatientFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<List<MorgueServiceDTO>> FindMorgueServicesAsync(Guid morguePatientId, ServiceHeader serviceHeader);
        /// <summary>
        /// A separate call from FindMorgueServicesAsync above, with the same arguments and the same
        /// result type.
        /// </summary>
        Task<List<MorgueServiceDTO>> FindCachedMorgueServicesAsync(Guid morguePatientId, ServiceHeader serviceHeader);
        Task<bool> UpdateMorgueServicesAsync(Guid morguePatientId, List<MorgueServiceDTO> morgueServices, ServiceHeader serviceHeader);
        Task<List<MorguePatientNextOfKinDTO>> FindNextOfKinsAsync(Guid morguePatientId, ServiceHeader serviceHeader);
        Task<bool> UpdateNextOfKinsAsync(Guid morguePatientId, List<MorguePatientNextOfKinDTO> morguePatientNextOfKins, ServiceHeader serviceHeader);
    }
}

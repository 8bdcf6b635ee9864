/*
 * Declares the application-service contract for morgue services and the commissions attached to
 * each service. Services can be added or updated on their own or together with a commission list,
 * and they can be listed, paged, searched by text and fetched by id. Commissions are read per
 * service id and replaced as a whole list.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.MorgueModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.MorgueModule.Services
{
    public interface IMorgueServiceAppService
    {
        Task<MorgueServiceDTO> AddNewMorgueServiceAsync(MorgueServiceDTO morgueServiceDTO, ServiceHeader serviceHeader);
        /// <summary>
        /// Unlike the single-argument overload, which returns the saved DTO, adding a service
        /// together with its commissions only reports success as a bool.
        /// </summary>
        Task<bool> AddNewMorgueServiceAsync(MorgueServiceDTO morgueServiceDTO, List<CommissionDTO> commissionDTOs, ServiceHeader serviceHeader);
        Task<bool> UpdateMorgueServiceAsync(MorgueServiceDTO morgueServiceDTO, ServiceHeader serviceHeader);
        Task<bool> UpdateMorgueServiceAsync(MorgueServiceDTO morgueServiceDTO, List<CommissionDTO> commissionDTOs, ServiceHeader serviceHeader);
        Task<List<MorgueServiceDTO>> FindMorgueServicesAsync(ServiceHeader serviceHeader);
        Task<PageCollectionInfo<MorgueServiceDTO>> FindMorgueServicesAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<PageCollectionInfo<MorgueServiceDTO>> FindMorgueServicesAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<MorgueServiceDTO> FindMorgueServiceAsync(Guid morgueServiceId, ServiceHeader serviceHeader);
        Task<List<CommissionDTO>> FindCommissionsAsync(Guid morgueServiceId, ServiceHeader serviceHeader);
        /// <summary>
        /// Synchronous counterpart of FindCommissionsAsync; FindCachedCommissions below is a
        /// separate read that is also synchronous.
        /// </summary>
        List<CommissionDTO> FindCommissions(Guid morgueServiceId, ServiceHeader serviceHeader);
        List<CommissionDTO> FindCachedCommissions(Guid morgueServiceId, ServiceHeader serviceHeader);
        Task<bool> UpdateCommissionsAsync(Guid morgueServiceId, List<CommissionDTO> commissions, ServiceHeader serviceHeader);
    }    
}

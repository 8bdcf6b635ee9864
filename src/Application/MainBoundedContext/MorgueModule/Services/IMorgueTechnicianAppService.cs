/*
 * Declares the application-service contract for morgue technicians: add one and receive the stored
 * DTO, update one with a bool result, page through them by search text, or fetch one by id. There
 * is no unpaged list call, so callers must page. Every member is asynchronous and takes a
 * ServiceHeader.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.MorgueModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.MorgueModule.Services
{
    public interface IMorgueTechnicianAppService
    {
        Task<MorgueTechnicianDTO> AddNewMorgueTechnicianAsync(MorgueTechnicianDTO morgueTechnicianDTO, ServiceHeader serviceHeader);
        Task<bool> UpdateMorgueTechnicianAsync(MorgueTechnicianDTO morgueTechnicianDTO, ServiceHeader serviceHeader);        
        Task<PageCollectionInfo<MorgueTechnicianDTO>> FindMorgueTechniciansAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);        
        Task<MorgueTechnicianDTO> FindMorgueTechnicianAsync(Guid morgueTechnicianId, ServiceHeader serviceHeader);
    }   
}

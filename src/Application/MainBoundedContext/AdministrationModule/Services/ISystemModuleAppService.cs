/*
 * Declares the Task-based contract for system modules, which carry both a Guid id and an int code.
 * Besides add, update and lookups, it exposes a seeding call, active-only queries that return
 * either DTOs or just codes, and a bulk toggle over a list of modules.
 */
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AdministrationModule;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.AdministrationModule.Services
{
    public interface ISystemModuleAppService
    {
        Task<bool> SeedSystemModulesAsync(ServiceHeader serviceHeader);

        Task<SystemModuleDTO> AddNewSystemModuleAsync(SystemModuleDTO systemModuleDTO, ServiceHeader serviceHeader);

        Task<bool> UpdateSystemModuleAsync(SystemModuleDTO systemModuleDTO, ServiceHeader serviceHeader);

        Task<SystemModuleDTO> FindSystemModuleAsync(Guid systemModuleId, ServiceHeader serviceHeader);

        /// <summary>
        /// This FindSystemModuleAsync overload looks a module up by its int code, while the one
        /// above uses the Guid id.
        /// </summary>
        Task<SystemModuleDTO> FindSystemModuleAsync(int code, ServiceHeader serviceHeader);

        Task<List<SystemModuleDTO>> FindSystemModulesAsync(ServiceHeader serviceHeader);

        Task<List<SystemModuleDTO>> FindActiveSystemModulesAsync(ServiceHeader serviceHeader);

        Task<List<int>> FindActiveSystemModuleCodesAsync(ServiceHeader serviceHeader);

        Task<PageCollectionInfo<SystemModuleDTO>> FindSystemModulesAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        Task<List<SystemModuleDTO>> FindSystemModulesAsync(string text, ServiceHeader serviceHeader);

        /// <summary>
        /// Accepts a whole list of SystemModuleDTOs and reports a single bool. The name has no
        /// Async suffix even though it returns a Task.
        /// </summary>
        Task<bool> ToggleSystemModules(List<SystemModuleDTO> systemModuleDTOs, ServiceHeader serviceHeader);
    }
}

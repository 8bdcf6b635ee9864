/*
 * Declares the application-service contract for electoral zones: adding, updating and looking them
 * up all at once, by page, by text search or by identifier. Every member takes a ServiceHeader,
 * and updates report their outcome as a bool.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.RegistryModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.RegistryModule.Services
{
    public interface IElectoralZoneAppService
    {
        Task<ElectoralZoneDTO> AddNewElectoralZoneAsync(ElectoralZoneDTO electoralZoneDTO, ServiceHeader serviceHeader);
        Task<bool> UpdateElectoralZoneAsync(ElectoralZoneDTO electoralZoneDTO, ServiceHeader serviceHeader);
        Task<List<ElectoralZoneDTO>> FindElectoralZonesAsync(ServiceHeader serviceHeader);
        /// <summary>
        /// The updateDepth and traverseTree flags default to false and true when a caller leaves
        /// them out.
        /// </summary>
        List<ElectoralZoneDTO> FindElectoralZones(ServiceHeader serviceHeader, bool updateDepth = false, bool traverseTree = true);
        Task<PageCollectionInfo<ElectoralZoneDTO>> FindElectoralZonesAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);
        /// <summary>
        /// Returns the PageCollectionInfo directly rather than a Task, so unlike the other
        /// FindElectoralZonesAsync overload its result is used without awaiting.
        /// </summary>
        PageCollectionInfo<ElectoralZoneDTO> FindElectoralZonesAsync(string text, int pageIndex, int pageSize, bool updateDepth, bool traverseTree, ServiceHeader serviceHeader);
        ElectoralZoneDTO FindElectoralZone(System.Guid electoralZoneId, ServiceHeader serviceHeader);
    }
}

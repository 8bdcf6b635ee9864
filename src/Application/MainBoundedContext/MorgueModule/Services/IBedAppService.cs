/*
 * Declares the application-service contract for beds, which are grouped under rooms. Callers look
 * beds up by id, by room, or by search text with paging; they update or remove beds in batches or
 * one at a time, and switch a bed between occupied and vacated. Every member is asynchronous and
 * takes a ServiceHeader alongside its own arguments.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.MorgueModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.MorgueModule.Services
{
    public interface IBedAppService
    {
        Task<bool> UpdateBedsAsync(List<BedDTO> bedDTOs, ServiceHeader serviceHeader);
        Task<List<BedDTO>> FindBedsAsync(ServiceHeader serviceHeader);
        Task<List<BedDTO>> FindBedsAsync(Guid roomId, ServiceHeader serviceHeader);
        Task<PageCollectionInfo<BedDTO>> FindBedsAsync(Guid roomId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        /// <summary>
        /// Takes the same arguments as the room-scoped paged FindBedsAsync overload but is a
        /// separate operation, so the set of beds it returns can differ from that one.
        /// </summary>
        Task<PageCollectionInfo<BedDTO>> FindValidBedsAsync(Guid roomId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<PageCollectionInfo<BedDTO>> FindBedsAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);        
        Task<bool> RemoveBedAsync(List<BedDTO> bedDTOs, ServiceHeader serviceHeader);
        Task<bool> RemoveBedAsync(Guid bedId, ServiceHeader serviceHeader);
        Task<BedDTO> FindBedAsync(Guid bedId, ServiceHeader serviceHeader);
        Task<bool> MarkBedOccupiedAsync(Guid bedId, ServiceHeader serviceHeader);
        Task<bool> MarkBedVacatedAsync(Guid bedId, ServiceHeader serviceHeader);
    }
}

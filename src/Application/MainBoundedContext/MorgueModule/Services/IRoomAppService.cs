/*
 * Declares the application-service contract for morgue rooms, whose ids scope the room-based bed
 * lookups in IBedAppService. Rooms can be added, updated, listed, paged, searched and fetched by
 * id, each call asynchronous with a ServiceHeader.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.MorgueModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.MorgueModule.Services
{
    public interface IRoomAppService
    {
        Task<RoomDTO> AddNewRoomAsync(RoomDTO roomDTO, ServiceHeader serviceHeader);
        Task<bool> UpdateRoomAsync(RoomDTO roomDTO, ServiceHeader serviceHeader);
        Task<List<RoomDTO>> FindRoomsAsync(ServiceHeader serviceHeader);

        Task<PageCollectionInfo<RoomDTO>> FindRoomsAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);
        /// <summary>
        /// Filters by an int room type as well as by search text.
        /// </summary>
        Task<PageCollectionInfo<RoomDTO>> FindRoomsAsync(int roomType, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<RoomDTO> FindRoomAsync(Guid roomId, ServiceHeader serviceHeader);
    }   
}

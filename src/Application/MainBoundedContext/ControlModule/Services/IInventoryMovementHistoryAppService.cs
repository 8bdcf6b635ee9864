/*
 * Declares the application-service contract for inventory movement history entries, which can be
 * added and found but have no update or remove members. Every member takes a ServiceHeader last.
 * Adding is offered both as an async and as a synchronous call.
 */
using Application.MainBoundedContext.DTO;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO.ControlModule;

namespace Application.MainBoundedContext.ControlModule.Services
{
    public interface IInventoryMovementHistoryAppService
    {
        Task<InventoryMovementHistoryDTO> AddNewInventoryMovementHistoryAsync(InventoryMovementHistoryDTO inventoryMovementHistoryDTO, ServiceHeader serviceHeader);
        InventoryMovementHistoryDTO AddNewInventoryMovementHistory(InventoryMovementHistoryDTO inventoryMovementHistoryDTO, ServiceHeader serviceHeader);
        Task<List<InventoryMovementHistoryDTO>> FindInventoryMovementHistoriesAsync(ServiceHeader serviceHeader);
        Task<PageCollectionInfo<InventoryMovementHistoryDTO>> FindInventoryMovementHistoriesAsync(int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<PageCollectionInfo<InventoryMovementHistoryDTO>> FindInventoryMovementHistoriesAsync(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        /// <summary>
        /// This paged overload adds an inventory id in front of the text filter and page arguments.
        /// </summary>
        Task<PageCollectionInfo<InventoryMovementHistoryDTO>> FindInventoryMovementHistoriesAsync(Guid inventoryId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        Task<InventoryMovementHistoryDTO> FindInventoryMovementHistoryAsync(Guid inventoryMovementHistoryId, ServiceHeader serviceHeader);
    }
}
